/*
 * Checks parts of the app that need no server. The print templates must render every field into
 * HTML, with the free-text details escaped. The email pattern must accept and reject sample
 * addresses, and the length behaviour must keep an entry's text numeric and bounded. Each test
 * first sets up the host platform and an English locale, so translated labels come out in English.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using eServiceXamarinFrontEnd.Behaviours;
using eServiceXamarinFrontEnd.Constants;
using eServiceXamarinFrontEnd.Model;
using eServiceXamarinFrontEnd.PrintTemplates;
using eServiceXamarinFrontEnd.Resx;
using Xamarin.Forms;
using Xunit;

namespace eServiceXamarinFrontEnd.Tests
{
	public class PrintAndFormRulesTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so this setup runs before every test.
		/// </summary>
		public PrintAndFormRulesTests()
		{
			AndroidHost.Platform.Init();
			DependencyService.Get<ILocalize>().SetLocale(new CultureInfo("en"));
		}

		[Fact]
		public void ComplaintPrintHoldsItsFieldsAndTrackerEncoded()
		{
			var html = new ListPrintTemplate
			{
				Model = new printcomplaint
				{
					accountnumber = "AC-77", nationalid = "1012345678", firstname = "Sara", lastname = "Hamad",
					mobilenumber = "0501234567", emailid = "sara@example.com", complaintrefnumber = "CMP-1001",
					dateofcomplaint = "3, March 2026", complaintcategory = "Claim", complaintstatus = "Initiated",
					complaintdetails = "Repair <late> & unpaid",
					complainttrackers = new List<ComplaintTrackerResponse>
					{
						new ComplaintTrackerResponse { comments = "Assigned to claims desk", agentname = "Omar", lastStatusChangedon = "2026-03-04" }
					}
				}
			}.GenerateString();

			foreach (var field in new[] { "AC-77", "1012345678", "Sara", "Hamad", "0501234567", "sara@example.com", "CMP-1001", "Claim", "Initiated", "Assigned to claims desk" })
				Assert.Contains(field, html);
			// Angle brackets and the ampersand in the details come out as HTML entities.
			Assert.Contains("Repair &lt;late&gt; &amp; unpaid", html);
			// The template's labels are resource texts, checked here in the English locale set by
			// the constructor.
			Assert.Contains(AppResourcesText("FirstNameText"), html);
		}

		[Fact]
		public void SuggestionPrintHoldsItsFields()
		{
			var html = new LisPrintSuggestionTemplate
			{
				Model = new printcomplaint
				{
					firstname = "Nadia", lastname = "Saleh", mobilenumber = "0559876543", emailid = "nadia@example.com",
					complaintrefnumber = "SUG-2002", dateofcomplaint = "1, May 2026", complaintstatus = "Closed",
					complaintdetails = "Open a branch in Tabuk", complainttrackers = new List<ComplaintTrackerResponse>()
				}
			}.GenerateString();

			foreach (var field in new[] { "Nadia", "Saleh", "0559876543", "nadia@example.com", "SUG-2002", "Open a branch in Tabuk" })
				Assert.Contains(field, html);
		}

		[Theory]
		[InlineData("sara@example.com", true)]
		[InlineData("first.last+tag@mail.example.sa", true)]
		[InlineData("sara@example", false)]
		[InlineData("sara example.com", false)]
		[InlineData("@example.com", false)]
		public void EmailPattern(string email, bool valid)
		{
			// The match ignores case. The samples require a local part, an @ and a dotted domain
			// with no spaces.
			Assert.Equal(valid, Regex.IsMatch(email, PatternStrings.emailregexpattern, RegexOptions.IgnoreCase));
		}

		[Fact]
		public void LengthValidatorKeepsDigitsUpToMaxLength()
		{
			// Worked example with MaxLength 4: "123" is kept, "123a" is rejected because of the
			// letter, and "12345" is rejected because it is too long. Each rejected value leaves
			// the previous "123".
			var entry = new Entry();
			entry.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 4 });

			entry.Text = "12";
			entry.Text = "123";
			Assert.Equal("123", entry.Text);
			entry.Text = "123a";
			Assert.Equal("123", entry.Text);
			entry.Text = "12345";
			Assert.Equal("123", entry.Text);
		}

		/// <summary>
		/// Resolves a resource key through the same markup extension the XAML uses, with no service
		/// provider.
		/// </summary>
		static string AppResourcesText(string key) => (string)new TranslateExtension { Text = key }.ProvideValue(null);
	}
}
