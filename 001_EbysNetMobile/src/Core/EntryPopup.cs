/*
 * Describes a text prompt (title, preset text, input kind, button labels) and hands it to the
 * platform's ILocalize service to display. OnPopupClosed is public so the showing code can pass
 * the entered text and chosen button to PopupClosed subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace EbysNetMobile.Core
{
    public class EntryPopup
    {
        public string Text
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public List<string> Buttons
        {
            get;
            set;
        }
        /// <summary>
        /// 0, the default, is a plain entry; EntryPopupType.Password is 1.
        /// </summary>
        public int InputType { get; set; }

        /// <summary>
        /// Values of InputType; Password asks the platform for a numeric entry.
        /// </summary>
        public static class EntryPopupType
        {
            public const int Password = 1;
        }

        /// <summary>
        /// Buttons keep the given order; passing none gives an empty list.
        /// </summary>
        public EntryPopup(string title, string text, int inputType, params string[] buttons)
        {
            this.Title = title;
            this.Text = text;
            this.Buttons = buttons.ToList();
            this.InputType = inputType;
        }

        /// <summary>
        /// Without explicit labels the popup gets the two buttons "OK" and "Cancel".
        /// </summary>
        public EntryPopup(string title, string text, int inputType=0) : this(title, text, inputType, new string[] { "OK", "Cancel" })
        {
        }

        public event EventHandler<EntryPopupClosedArgs> PopupClosed;
        public void OnPopupClosed(EntryPopupClosedArgs e)
        {
            // With no subscribers, closing the popup does nothing.
            if (this.PopupClosed != null)
                this.PopupClosed(this, e);
        }

        public void Show()
        {
            // Needs an ILocalize implementation registered with DependencyService.
            DependencyService.Get<ILocalize>().ShowPopup(this);
        }
    }

    public class EntryPopupClosedArgs : EventArgs
    {
        public string Text
        {
            get;
            set;
        }

        public string Button
        {
            get;
            set;
        }

    }
}
