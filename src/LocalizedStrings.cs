/*
 * Gives instance access to the static generated resource strings through one object shared by
 * every LocalizedStrings.
 */
using System.Windows;
using System.Windows.Controls;

namespace DidYouLikeIt
{
    public class LocalizedStrings
    {
        public LocalizedStrings()
        {
        }

        private static DyliAppResources localizedResources = new DyliAppResources();

        public DyliAppResources LocalizedResources { get { return localizedResources; } }
    }
}
