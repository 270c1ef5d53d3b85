/*
 * Holds a title and two subtitles used to present an error, and builds a default one from an
 * exception's type and message.
 */
using System;
using TalriZo.Utils;

namespace TalriZo.Errors
{
    public class ErrorDescription
    {
        public ErrorDescription(string title, string subtitle1, string subtitle2)
        {
            Title = title;
            Subtitle1 = subtitle1;
            Subtitle2 = subtitle2;
        }

        public string Title { get; }
        public string Subtitle1 { get; }
        public string Subtitle2 { get; }

        public static ErrorDescription From(Exception ex)
        {
            if (ex == null) throw new ArgumentNullException(nameof(ex));

            // With a message, the title is the bare type name, such as IOException; a blank or
            // missing message turns it into "An error of type IOException occurred".
            var title = ex.GetType().Name;
            var subtitle1 = ex.FindUpMostMessage();

            if (string.IsNullOrWhiteSpace(subtitle1))
            {
                title = $"An error of type {ex.GetType().Name} occurred";
            }

            // Descriptions built from an exception always have an empty second subtitle.
            return new ErrorDescription(title, subtitle1, "");
        }
    }
}
