/*
 * Entry subclass with an empty constructor and no added members.
 */
using Xamarin.Forms;

namespace ZalvoNia.UserControls
{
		public class BorderedEntry : Entry
		{
			public BorderedEntry()
			{

			}
		}
}
