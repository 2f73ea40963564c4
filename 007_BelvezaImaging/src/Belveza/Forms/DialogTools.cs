using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Belveza.Forms
{
	/// <summary>
	/// Modal message boxes of the tools: an information box and an alert box. With allowHtml the message may hold
	/// line breaks (&lt;br/&gt;) and links (&lt;href=url&gt;text&lt;/href&gt;), shown as clickable links.
	/// </summary>
	public static class DialogTools
	{
		public static void ShowInfoBox(string message, string caption = null, bool allowHtml = false)
		{
			ShowBox(message, caption ?? "Information", SystemIcons.Information, allowHtml);
		}

		public static void ShowAlertBox(string message, string caption = null, bool allowHtml = false)
		{
			ShowBox(message, caption ?? "Alert", SystemIcons.Warning, allowHtml);
		}

		private static void ShowBox(string message, string caption, Icon icon, bool allowHtml)
		{
			using (MessageDialog dialog = new MessageDialog(message ?? string.Empty, caption, icon, allowHtml))
			{
				dialog.ShowDialog();
			}
		}

		private sealed class MessageDialog : Form
		{
			private static readonly Regex HtmlToken = new Regex(@"<br\s*/?>|<href=(?<url>[^>]*)>(?<text>.*?)</href>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

			public MessageDialog(string message, string caption, Icon icon, bool allowHtml)
			{
				Text = caption;
				FormBorderStyle = FormBorderStyle.FixedDialog;
				StartPosition = FormStartPosition.CenterScreen;
				MinimizeBox = false;
				MaximizeBox = false;
				ShowInTaskbar = false;
				AutoSize = true;
				AutoSizeMode = AutoSizeMode.GrowAndShrink;
				Padding = new Padding(12);

				PictureBox picture = new PictureBox { Image = icon.ToBitmap(), Size = new Size(32, 32), Location = new Point(12, 12) };
				Label text = allowHtml ? CreateHtmlLabel(message) : new Label { Text = message };
				text.Name = "lblMessage";
				text.Size = TextRenderer.MeasureText(text.Text, Font, new Size(560, int.MaxValue), TextFormatFlags.WordBreak) + new Size(8, 4);
				text.Location = new Point(56, 12);

				Button ok = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Width = 90 };
				Controls.Add(picture);
				Controls.Add(text);
				Controls.Add(ok);
				ok.Location = new Point(Math.Max(56 + text.Width - ok.Width, 56), Math.Max(text.Height, 32) + 24);
				AcceptButton = ok;
				CancelButton = ok;
			}

			private static Label CreateHtmlLabel(string message)
			{
				LinkLabel label = new LinkLabel();
				StringBuilder text = new StringBuilder();
				int position = 0;
				foreach (Match match in HtmlToken.Matches(message))
				{
					text.Append(message, position, match.Index - position);
					position = match.Index + match.Length;
					if (!match.Groups["url"].Success)
					{
						text.Append(Environment.NewLine);
						continue;
					}

					int start = text.Length;
					text.Append(match.Groups["text"].Value);
					label.Links.Add(start, match.Groups["text"].Value.Length, match.Groups["url"].Value);
				}
				text.Append(message, position, message.Length - position);
				label.Text = text.ToString();
				label.LinkClicked += (s, e) => System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo((string)e.Link.LinkData) { UseShellExecute = true });
				return label;
			}
		}
	}
}
