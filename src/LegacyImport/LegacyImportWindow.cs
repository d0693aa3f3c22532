/*
 * Import window contract that hosts a project model, raises import requests carrying ImportOptions
 * and cancel requests, shows messages, and opens or closes itself.
 */
using CadDocument;
using WallInfrastructure;
using System;
using System.ComponentModel;

namespace LegacyImport
{
    internal interface LegacyImportWindow : INotifyPropertyChanged, IViewHost<ProjectModel>
    {
        event EventHandler<ImportOptions> LegacyImportRequested;
        event EventHandler CancelLegacyImportRequested;

        void ShowDialog();
        void Close();
        void ShowMessage(ImportMessageEventArgs message);
    }
}
