/*
 * Declares one query: whether the object has changes.
 */
using System;

namespace MeldaZa.Products.Wall.ViewModels.API
{
    interface IChangesInfo
    {
        Boolean HasChanges();
    }
}
