
/*
 * Names the stiffener section shapes, rectangle or round, plus Null for none.
 */
namespace MeldaZa.Products.Wall.Editor.Stiffeners
{
    internal enum StiffenerSectionTypeExt
    {
        Rectangle,
        Round,
        Null
    }
}
