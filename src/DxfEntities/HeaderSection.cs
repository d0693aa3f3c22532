/*
 * Wraps the header section after it has been split into per-variable groups, building one
 * HeaderVariable from each group and looking variables up by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.DataExchange.DXF.Legacy;
using DxfImport;

namespace DxfEntities
{
   internal sealed class HeaderSection
   {
      #region Constructors

      public HeaderSection(List<List<GroupPair>> parents)
      {
         CoreUtilities.Guard.RequireNotNull(parents, "info",
            MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.DataExchange, "{BA5115AB-BB98-475A-A0E6-58508F6FAF00}");
         Variables = new List<HeaderVariable>(parents.Count);

         foreach (List<GroupPair> info in parents)
         {
            Variables.Add(new HeaderVariable(info));
         }
      }
      #endregion
      #region Public Methods

      public HeaderVariable FindVariable(string variableName)
      {
         // Linear search with an exact, case-sensitive ordinal comparison; the first match wins on
         // duplicates, and null is returned when no variable has that name.
         return Variables.FirstOrDefault(v => DxfHelper.CompareText(v.VariableName, variableName) == 0);
      }
      #endregion
      #region Public Properties

      public List<HeaderVariable> Variables
      {
         get { return variables; }
         private set { variables = value; }
      }
      #endregion
      #region Fields

      private List<HeaderVariable> variables;
      #endregion
   }
}
