/*
 * Restricts an attached Entry to digit-only text no longer than MaxLength. Attaching subscribes
 * the handler to TextChanged and detaching removes it. On each change, the handler either restores
 * the previous text or strips non-digits from the new text.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Behaviours
{
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Defaults to 0 when not set, so any non-empty input is longer than it and gets reverted.
        /// </summary>
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            // Undoes the subscription made on attach, so the entry stops calling this handler.
            bindable.TextChanged -= OnEntryTextChanged;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var entry = (Entry)sender;
            // A null text skips both checks.
            if (entry.Text != null)
            {
                // The length is checked before digits are filtered. With MaxLength 3, pasting
                // "a1b2" (4 characters) is reverted whole rather than reduced to "12".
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
                        // Non-digits are filtered out, so a pasted "a1b2" becomes "12".
                        var isDigit = args.NewTextValue.ToCharArray().All(x => Char.IsDigit(x));
                        entry.Text = isDigit ? args.NewTextValue : new string(args.NewTextValue.Where(Char.IsDigit).ToArray());

                    }

                }

            }

        }

    }
}
