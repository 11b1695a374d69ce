/*
 * Entry subclass adding no members; its constructor does nothing.
 */
using Xamarin.Forms;

namespace ZalvoNia.UserControls
{
		public class BottomLessEntry : Entry
		{
			public BottomLessEntry()
			{

			}
		}
}
