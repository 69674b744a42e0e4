using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Behaviours
{
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= OnEntryTextChanged;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var entry = (Entry)sender;
            // A null text skips both checks.
            if (entry.Text != null)
            {
                if (entry.Text.Length > MaxLength)
                {
                    // Unhook before restoring the old text, otherwise the assignment raises
                    // TextChanged again and re-enters this handler.
                    entry.TextChanged -= OnEntryTextChanged;
                    entry.Text = args.OldTextValue;
                    entry.TextChanged += OnEntryTextChanged;
                }
                else
                {
                    if (!String.IsNullOrEmpty(args.NewTextValue))
                    {
                        // Only the last character is dropped, so a pasted non-digit run like
                        // "12ab" becomes "12a" and stays non-numeric.
                        var isDigit = args.NewTextValue.ToCharArray().All(x => Char.IsDigit(x));
                        ((Entry)sender).Text = isDigit ? args.NewTextValue : args.NewTextValue.Remove(args.NewTextValue.Length - 1);

                    }

                }

            }

        }

    }
}
