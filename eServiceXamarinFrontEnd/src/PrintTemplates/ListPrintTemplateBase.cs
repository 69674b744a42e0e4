namespace eServiceXamarinFrontEnd.PrintTemplates
{
    using System.Text;

    /// <summary>
    /// Base of the preprocessed print templates: Execute writes the page into a buffer through
    /// WriteLiteral (markup as is) and Write (values, HTML-encoded), and GenerateString returns it.
    /// </summary>
    public abstract class ListPrintTemplateBase
    {
        StringBuilder output;

        public abstract void Execute();

        protected void WriteLiteral(string text)
        {
            output.Append(text);
        }

        protected void Write(object value)
        {
            if (value != null)
            {
                output.Append(System.Net.WebUtility.HtmlEncode(value.ToString()));
            }
        }

        public string GenerateString()
        {
            output = new StringBuilder();
            Execute();
            return output.ToString();
        }
    }

    public abstract class LisPrintSuggestionTemplateBase : ListPrintTemplateBase
    {
    }
}
