/*
 * Declares an empty class whose private constructor prevents creating instances outside it.
 */
using Synergex.SynergyDE;
using SymphonyDataExplorer.Model;

namespace SymphonyDataExplorer.Content
{
    public class Program_optionsPlaceHolder
    {
        private Program_optionsPlaceHolder()
        {
        }
    }
}
