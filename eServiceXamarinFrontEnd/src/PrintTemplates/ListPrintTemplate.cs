namespace eServiceXamarinFrontEnd.PrintTemplates
{
    using eServiceXamarinFrontEnd.Model;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "2.6.0.0")]
    public class ListPrintTemplate : ListPrintTemplateBase
    {
        public printcomplaint Model { get; set; }

        public override void Execute()
        {
WriteLiteral("\n");

WriteLiteral("<!DOCTYPE html>\n<html");

WriteLiteral(" lang=\"en\"");

WriteLiteral(">\n    <head>\n        <link");

WriteLiteral(" rel=\"stylesheet\"");

WriteLiteral(" href=\"primer.css\"");

WriteLiteral("> \n        <style>\n            .dotted {border: 1px dotted #000; border-style: none none dotted; color: #fff; background-color: #fff; }\n" +
"            .bottomspace {margin-bottom: 10px;}\n            .bottomspacelarge {margin-bottom: 20px;}\n\n        </style>\n\n" +
"    </head>\n\n    <body>\n        <div");

WriteLiteral(" class=\"blankslate-textleft\"");

WriteLiteral(">\n            \n            <div");

WriteLiteral(" class=\"columns\"");

WriteLiteral(">\n                \n                    <div");

WriteLiteral(" class=\"one-half column\"");

WriteLiteral(">\n                        <span");

WriteLiteral(" class=\"d-inline-block h4  text-black \"");

WriteLiteral(">\n");

WriteLiteral("                            ");

Write(eServiceXamarinFrontEnd.Resx.AppResources.AccountNumberText);

WriteLiteral("\n                        </span>\n                    </div>\n                \n" +
"                    <div");

WriteLiteral(" class=\"one-half column\"");

WriteLiteral(">\n                        <span");

WriteLiteral(" class=\"d-inline-block h4 text-black\"");

WriteLiteral(">\n");

WriteLiteral("                            ");

Write(eServiceXamarinFrontEnd.Resx.AppResources.NationalIDwithText);

WriteLiteral("\n                        </span>\n                    </div>\n\n" +
"                    <div");

WriteLiteral(" class=\"one-half column bottomspace\"");

WriteLiteral(">\n                        <span");

WriteLiteral(" class=\"d-inline-block h2 text-black\"");

WriteLiteral(">\n");

WriteLiteral("                                ");

Write(this.Model.accountnumber);

WriteLiteral("\n                        </span>\n                    </div>\n\n" +
"                    <div");

WriteLiteral(" class=\"one-half column bottomspace\"");

WriteLiteral(">\n                        <span");

WriteLiteral(" class=\"d-inline-block h2  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                                ");

Write(this.Model.nationalid);

WriteLiteral("\n                        </span>\n                    </div>\n\n" +
"                    <div");

WriteLiteral(" class=\"one-half column\"");

WriteLiteral(">\n                        <span");

WriteLiteral(" class=\"d-inline-block h4  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                            ");

Write(eServiceXamarinFrontEnd.Resx.AppResources.FirstNameText);

WriteLiteral("\n                        </span>\n                    </div>\n                \n" +
"                    <div");

WriteLiteral(" class=\"one-half column\"");

WriteLiteral(">\n                        <span");

WriteLiteral(" class=\"d-inline-block h4 text-black\"");

WriteLiteral(">\n");

WriteLiteral("                            ");

Write(eServiceXamarinFrontEnd.Resx.AppResources.LastNameText);

WriteLiteral("\n                        </span>\n                    </div>\n\n" +
"                    <div");

WriteLiteral(" class=\"one-half column bottomspace\"");

WriteLiteral(">\n                        <span");

WriteLiteral(" class=\"d-inline-block h2 text-black\"");

WriteLiteral(">\n");

WriteLiteral("                                ");

Write(this.Model.firstname);

WriteLiteral("\n                        </span>\n                    </div>\n\n" +
"                    <div");

WriteLiteral(" class=\"one-half column bottomspace\"");

WriteLiteral(">\n                        <span");

WriteLiteral(" class=\"d-inline-block h2  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                                ");

Write(this.Model.lastname);

WriteLiteral("\n                        </span>\n                    </div>\n\n\n            </div>\n\n" +
"            <div");

WriteLiteral(" class=\"\"");

WriteLiteral(">\n                <span");

WriteLiteral(" class=\"d-inline-block h4  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                    ");

Write(eServiceXamarinFrontEnd.Resx.AppResources.MobileNumberLabel);

WriteLiteral("\n                </span>\n            </div>\n\n            <div");

WriteLiteral(" class=\"bottomspace\"");

WriteLiteral(">\n                <span");

WriteLiteral(" class=\"d-inline-block h2  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                    ");

Write(this.Model.mobilenumber);

WriteLiteral("\n                </span>\n            </div>\n\n            <div");

WriteLiteral(" class=\"\"");

WriteLiteral(">\n                <span");

WriteLiteral(" class=\"d-inline-block h4  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                    ");

Write(eServiceXamarinFrontEnd.Resx.AppResources.EmailIDText);

WriteLiteral("\n                </span>\n            </div>\n\n            <div");

WriteLiteral(" class=\"\"");

WriteLiteral(">\n                <span");

WriteLiteral(" class=\"d-inline-block h2  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                    ");

Write(this.Model.emailid);

WriteLiteral("\n                </span>\n            </div>\n            \n            \n" +
"        </div>\n\n\n\n\n        <div");

WriteLiteral(" class=\"blankslate-textleft blankslate-clean-background\"");

WriteLiteral(">\n            <div");

WriteLiteral(" class=\"columns\"");

WriteLiteral(">\n                    <div");

WriteLiteral(" class=\"one-half column\"");

WriteLiteral(">\n                        <span");

WriteLiteral(" class=\"d-inline-block h4  text-black \"");

WriteLiteral(">\n");

WriteLiteral("                            ");

Write(eServiceXamarinFrontEnd.Resx.AppResources.ComplaintReferenceNumberTextReOpened);

WriteLiteral("\n                        </span>\n                    </div>\n\n" +
"                    <div");

WriteLiteral(" class=\"one-half column\"");

WriteLiteral(">\n                        <span");

WriteLiteral(" class=\"d-inline-block h4  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                            ");

Write(eServiceXamarinFrontEnd.Resx.AppResources.DateofComplaintTextReOpened);

WriteLiteral("\n                        </span>\n                    </div>\n\n\n" +
"                    <div");

WriteLiteral(" class=\"one-half column bottomspacelarge\"");

WriteLiteral(">\n                        <span");

WriteLiteral(" class=\"d-inline-block h2  text-green\"");

WriteLiteral(">\n");

WriteLiteral("                             ");

Write(this.Model.complaintrefnumber);

WriteLiteral("\n                        </span>\n                    </div>\n\n\n" +
"                    <div");

WriteLiteral(" class=\"one-half column bottomspacelarge\"");

WriteLiteral(">\n                        <span");

WriteLiteral(" class=\"d-inline-block h2  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                             ");

Write(this.Model.dateofcomplaint);

WriteLiteral("\n                        </span>\n                    </div>\n\n" +
"                    <div");

WriteLiteral(" class=\"one-half column\"");

WriteLiteral(">\n                        <span");

WriteLiteral(" class=\"d-inline-block h4  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                            ");

Write(eServiceXamarinFrontEnd.Resx.AppResources.StatusTextWithColon);

WriteLiteral(" ");

Write(this.Model.complaintstatus);

WriteLiteral("\n                        </span>\n                    </div>\n\n\n" +
"                    <div");

WriteLiteral(" class=\"one-half column\"");

WriteLiteral(">\n                        <span");

WriteLiteral(" class=\"d-inline-block h2  text-black\"");

WriteLiteral(">\n                            \n                        </span>\n                    </div>\n\n\n" +
"                \n            </div>\n        </div>\n        <hr");

WriteLiteral(" class=\'dotted\'");

WriteLiteral(" />\n\n\n        <div");

WriteLiteral(" class=\"blankslate-textleft blankslate-clean-background\"");

WriteLiteral(">\n            <div");

WriteLiteral(" class=\"\"");

WriteLiteral(">\n                <span");

WriteLiteral(" class=\"d-inline-block h4  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                    ");

Write(eServiceXamarinFrontEnd.Resx.AppResources.ComplaintCategoryTextEscalated);

WriteLiteral("\n                </span>\n            </div>     \n\n            <div");

WriteLiteral(" class=\"bottomspacelarge\"");

WriteLiteral(">\n                <span");

WriteLiteral(" class=\"d-inline-block h2  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                    ");

Write(this.Model.complaintcategory);

WriteLiteral("\n                </span>\n            </div>     \n\n            <div");

WriteLiteral(" class=\"\"");

WriteLiteral(">\n                <span");

WriteLiteral(" class=\"d-inline-block h4  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                    ");

Write(eServiceXamarinFrontEnd.Resx.AppResources.ComplaintDetailsText);

WriteLiteral("\n                </span>\n            </div>     \n\n            <div");

WriteLiteral(" class=\"bottomspace\"");

WriteLiteral(">\n                <span");

WriteLiteral(" class=\"d-inline-block h2  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                    ");

Write(this.Model.complaintdetails);

WriteLiteral("                    \n                </span>\n            </div>            \n" +
"        </div>\n\n        <hr");

WriteLiteral(" class=\'dotted\'");

WriteLiteral(" />\n\n");

         foreach (var tracker in this.Model.complainttrackers)
        {

WriteLiteral("            <div");

WriteLiteral(" class=\"blankslate-textleft blankslate-clean-background\"");

WriteLiteral(">\n                <div");

WriteLiteral(" class=\"\"");

WriteLiteral(">\n                    <span");

WriteLiteral(" class=\"d-inline-block h4  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                        ");

Write(eServiceXamarinFrontEnd.Resx.AppResources.ResponseonText);

WriteLiteral(" : ");

Write(tracker.lastStatusChangedon);

WriteLiteral("\n                    </span>\n                </div>     \n\n                <div");

WriteLiteral(" class=\"\"");

WriteLiteral(">\n                    <span");

WriteLiteral(" class=\"d-inline-block h4  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                        ");

Write(tracker.escalatedBy);

WriteLiteral("\n                    </span>\n                </div>     \n\n                <div");

WriteLiteral(" class=\"bottomspace\"");

WriteLiteral(">\n                    <span");

WriteLiteral(" class=\"d-inline-block h4  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                        ");

Write(tracker.agentname);

WriteLiteral("\n                    </span>\n                </div>     \n\n                <div");

WriteLiteral(" class=\"\"");

WriteLiteral(">\n                    <span");

WriteLiteral(" class=\"d-inline-block h4  text-black\"");

WriteLiteral(">\n");

WriteLiteral("                        ");

Write(tracker.comments);

WriteLiteral("\n                    </span>\n                </div>     \n            </div>\n");

WriteLiteral("            <hr");

WriteLiteral(" class=\'dotted\'");

WriteLiteral(" />\n");

        }

WriteLiteral("\n\n    </body>\n</html>\n\n\n");

        }
    }
}
