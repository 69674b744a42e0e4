/*
 * Holds a model's name and description as two settable strings.
 */
namespace eServiceXamarinFrontEnd.ViewModels
{
    public class EZPrintModel
    {
        public string ModelName { get; set; }
        public string ModelDescription { get; set; }
        public EZPrintModel() { }
    }
}
