/*
 * Wraps a Device.SubscriberInfo and exposes most of its parsed fields read-only, while keeping its
 * own display Text and ExtraParameter. Central builds one per subscriber device. It then may
 * replace the generated text with the device comment through SetImportText, or with a fallback
 * comment through SetFallbackComment.
 */
using Lanbevel.Common.Defines;

namespace Lanbevel.Common.Cct
{
    public class Subscriber
    {
        public Subscriber(Device.SubscriberInfo subscriberInfo)
        {
            this.SubscriberInfo = subscriberInfo;
            // Splits the text generated during parsing (tag name plus call number) so that Text is
            // filled even when the device has no comment.
            this.SetImportText(this.SubscriberInfo.Text);
        }

        private Device.SubscriberInfo SubscriberInfo { get; set; }

        public int Id => this.SubscriberInfo.Id;

        public DeviceType DeviceType => this.SubscriberInfo.DeviceType;

        public TagType SubscriberTag => this.SubscriberInfo.SubscriberTag;

        public int CallNumber => this.SubscriberInfo.CallNumber;

        public int CallNumber8 => this.SubscriberInfo.CallNumber8;

        public int Plan => this.SubscriberInfo.Plan;

        public int CameraNumber => this.SubscriberInfo.CameraNumber;

        public int Template => this.SubscriberInfo.Template;

        public string Text { get; private set; }

        public string ExtraParameter { get; private set; }

        public string TextEE411 => this.SubscriberInfo.TextEE411;

        public string TextEE811 => this.SubscriberInfo.TextEE811;

        /// <summary>
        /// Both values must be positive; Line.Word returns -1 when its read fails, so such a
        /// subscriber is not importable.
        /// </summary>
        public bool Importable => this.Plan > 0 && this.Template > 0;

        public bool IsDsp => Helper.IsDsp(this.DeviceType);

        internal void SetImportText(string importText)
        {
            // Overwrites the stored SubscriberInfo.Text, so the generated text is lost once a
            // comment is applied.
            this.SubscriberInfo.Text = importText;
            this.Text = string.Empty;
            this.ExtraParameter = string.Empty;
            if (!string.IsNullOrEmpty(this.SubscriberInfo.Text))
            {
                // Only the first semicolon splits. "Door;cam;x" gives Text "Door" and
                // ExtraParameter "cam;x". "Door;" gives Text "Door" and an empty ExtraParameter.
                var idx = this.SubscriberInfo.Text.IndexOf(';');
                if (idx > -1)
                {
                    this.Text = this.SubscriberInfo.Text.Substring(0, idx);
                    if (this.SubscriberInfo.Text.Length > idx + 1)
                    {
                        this.ExtraParameter = this.SubscriberInfo.Text.Substring(idx + 1);
                    }
                }
                else
                {
                    this.Text = this.SubscriberInfo.Text;
                }
            }
        }

        internal void SetFallbackComment(string fallbackComment)
        {
            var index = fallbackComment.IndexOf(' ');
            string text;
            if (index < 0)
            {
                text = fallbackComment;
            }
            else
            {
                // Substring keeps the space itself, so "A1 Front door" yields " Front door".
                // SubscriberInfo.Text and ExtraParameter stay unchanged.
                text = fallbackComment.Substring(index);
            }

            this.Text = text;
        }
    }
}
