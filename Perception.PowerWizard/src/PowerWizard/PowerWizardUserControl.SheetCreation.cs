/*
 * Builds the wizard's read-only user sheets (a review sheet, harmonic analysis sheets and a phasor
 * sheet), each holding a time display whose pages and panes are filled with the data source names
 * of wizard data providers. Each builder first obtains its sheet through
 * GetOrCreateReadOnlyUserSheet, which also searches older names so an existing sheet is reused and
 * renamed. It then switches the sheet to Configure and clears it, and restores the previous UI
 * state in a finally block, so early returns leave that state as found. Signal lists reach the
 * display through AddSignalsToDisplay, which puts each inner list in its own pane on one shared
 * page via AddDataSourcesToDisplayPane. Harmonic and phasor displays are tied to the time display
 * through its user name, the XY display through its interface.
 */
using DevExpress.Utils;
using Perception.Common;
using Perception.Component;
using Perception.Components;
using Perception.Components.HarmonicAnalysis;
using Perception.Controls.Commands;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.Interfaces;
using Perception.Sheets;
using Perception.PhasorData.Model;
using Perception.PhasorData.ViewModel;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Perception.PowerWizard.Properties;
using TimeView;
using WindowsFormsIntegration;
using Perception.FormulaDatabase;
using System.Windows.Forms;
using Perception.RTFormulaDatabase;
using Perception.Controls.Engine;
using TimeDisplayLib.Classes.Waveforms.Measurements.AggregateFunctions.Waveform;
using DevExpress.XtraEditors;
using TimeDisplayLib;
using Perception.Controls.Options.Generic;
using Perception.Iconis;
using System.Runtime.Serialization;

namespace Perception.PowerWizard
{
  public partial class PowerWizardUserControl : UserControl, IeDriveSetup, IeDriveSetupControl, INotifyPropertyChanged, IPWFrozen, IDeserializationCallback
  {
    #region Sheet creation

    /// <summary>
    /// Looks up a sheet under the old names and the current name, renames a found sheet to
    /// sheetName, or creates one. Returns null when there is no setup, or after an error message
    /// when neither lookup nor creation yields a sheet. Otherwise it sets the wizard icon and, on
    /// sheets supporting restrictions, the ConfigureDopenabled restriction.
    /// </summary>
    private IUserSheet GetOrCreateReadOnlyUserSheet(string sheetName, params string[] oldSheetNames)
    {
      if (_powerWizardSetup == null)
        return null;

      List<string> allNames = new List<string>();

      // Old names go first and the current name last, so a sheet saved under an earlier name can
      // still be matched.
      if (oldSheetNames != null && oldSheetNames.Length > 0)
        allNames.AddRange(oldSheetNames);

      allNames.Add(sheetName);

      IUserSheet sheet = GetReadOnlyUserSheet(allNames.ToArray<string>());

      if (sheet == null)
        sheet = CreateReadOnlyUserSheet(sheetName);
      else
        sheet.UserName = sheetName;

      // Null here means the lookup and the creation both failed; the sheet name is formatted into
      // the wrong-sheet-type message.
      if (sheet == null)
      {
        string sMessage = string.Format(Resources.IDS_MESSAGE_WRONG_SHEET_TYPE, sheetName);
        PerceptionMessageBox.Show(this,
                                  sMessage,
                                  Resources.IDS_SHEETNAME_POWER_WIZARD,
                                  PerceptionMessageBoxButtons.OK,
                                  PerceptionMessageBoxIcon.Error,
                                  MessageBoxDefaultButton.Button1);
        return null;
      }

      sheet.Icon = Properties.Resources.SheetIcon;

      IRestrictions restircitons = sheet as IRestrictions;
      if (restircitons != null)
      {
        restircitons.Restrictions = RestrictionsType.ConfigureDopenabled;
      }

      return sheet;
    }

    /// <summary>
    /// Rebuilds a review sheet from scratch: each dictionary entry becomes one display page named
    /// by its key, and each inner list becomes a pane on that page. With addXYDisplay the display
    /// uses waveform and XY view and a linked XY display is added. The sheet is still returned when
    /// its display or layout could not be built.
    /// </summary>
    private IUserSheet CreateReviewSheet(string sheetName,
                                         string displayname,
                                         Dictionary<string, List<List<IPWDataProvider>>> pages,
                                         bool addXYDisplay,
                                         params string[] oldSheetNames)
    {
      IUserSheet sheet = GetOrCreateReadOnlyUserSheet(sheetName, oldSheetNames);
      if (sheet == null)
        return sheet;

      // Saved before switching to Configure; the finally block restores it on every exit from the
      // try, including the early returns.
      UIState originalState = sheet.UIState;

      sheet.UIState = UIState.Configure;

      sheet.ClearSheet();

      // Applied again after ClearSheet, with the same value GetOrCreateReadOnlyUserSheet already
      // set.
      IRestrictions restricions = sheet as IRestrictions;
      if (restricions != null)
      {
        restricions.Restrictions = RestrictionsType.ConfigureDopenabled;
      }

      try
      {
        Display reviewDisplay = sheet.AddComponent<IDisplay>() as Display;
        if (reviewDisplay == null)
          return sheet;

        reviewDisplay.UserName = displayname;
        if (addXYDisplay)
        {
          reviewDisplay.AcquisitionView = AcquisitionView.Wfm_and_XY;
        }
        reviewDisplay.SetZoomStyle(ZoomModeType.GlobalAllTracesZoomed);

        ITimeDisplay reviewDisplayInterface = reviewDisplay.ComInterface as ITimeDisplay;
        if (reviewDisplayInterface == null)
          return sheet;

        DLayout layout = reviewDisplayInterface.Layout;

        if (layout == null)
          return sheet;

        // Pages are indexed from 1, so deleting Pages[1] until Count reaches 0 removes every page
        // the new display starts with.
        while (layout.Pages.Count > 0)
        {
          layout.Pages[1].Delete();
        }
        
        // Widens the Y annotation area to 200, but only when the layout exposes DPageProp page
        // properties.
        if (layout?.LayoutProp?.PageProp is DPageProp page)
          page.YAnnoWidth = 200;

        foreach (KeyValuePair<string, List<List<IPWDataProvider>>> keyToPages in pages)
        {
          AddSignalsToDisplay(keyToPages.Value, layout.Pages, keyToPages.Key);
        }

        // When nothing was added (empty dictionary or only empty lists), InitLayout is used; the
        // next check still guards Count.
        if (layout.Pages.Count <= 0)
          layout.InitLayout();

        // Shows the first page (index 1).
        if (layout.Pages.Count > 0)
          layout.Pages.ActivePageIndex = 1;

        PowerWizardDisplay.SetDisplayCycleSource(layout, null);

        if (addXYDisplay)
          AddXYDisplayToUserSheet(sheet, reviewDisplayInterface);
      }
      finally
      {
        sheet.UIState = originalState;
      }

      return sheet;
    }

    /// <summary>
    /// Builds a harmonic analysis sheet for one group: a time display with waveform and XY view,
    /// plus two harmonic analysis displays (currents, then voltages) linked to it by user name.
    /// Every provider in currentHA and voltageHA must be an ISourceNamesProvider and an
    /// IPWFormulaOperation whose first input is an IPWDataProvider. The harmonic displays show each
    /// provider's own source, while the time display gets the first inputs.
    /// </summary>
    private void CreateHarmonicAnalysisSheet(IProgram program,
                                             string sheetName,
                                             string displayname,
                                             string groupName,
                                             List<IPWDataProvider> voltageHA,
                                             List<IPWDataProvider> currentHA,
                                             params string[] oldSheetNames)
    {
      IUserSheet sheet = GetOrCreateReadOnlyUserSheet(sheetName, oldSheetNames);
      if (sheet == null)
        return;

      // Recorded before configuration, so the sheet stays in the list even if a later step returns
      // early.
      _createdHarmonicsSheets.Add(sheet);

      UIState originalState = sheet.UIState;

      sheet.UIState = UIState.Configure;

      sheet.ClearSheet();

      IRestrictions restricions = sheet as IRestrictions;
      if (restricions != null)
      {
        restricions.Restrictions = RestrictionsType.ConfigureDopenabled;
      }

      try
      {
        Display reviewDisplay = sheet.AddComponent<IDisplay>() as Display;
        if (reviewDisplay == null)
          return;

        // This unique name is what both harmonic displays store in LinkedDisplayName, so it must
        // be set before they are created.
        string displayName = program.ComponentManager.CreateUniqueName(displayname);
        reviewDisplay.UserName = displayName;
        reviewDisplay.AcquisitionView = AcquisitionView.Wfm_and_XY;
        reviewDisplay.SetZoomStyle(ZoomModeType.GlobalAllTracesZoomed);

        ITimeDisplay reviewDisplayInterface = reviewDisplay.ComInterface as ITimeDisplay;
        if (reviewDisplayInterface == null)
          return;

        DLayout layout = reviewDisplayInterface.Layout;

        if (layout == null)
          return;

        while (layout.Pages.Count > 0)
        {
          layout.Pages[1].Delete();
        }

        if (layout?.LayoutProp?.PageProp is DPageProp page)
          page.YAnnoWidth = 200;


        // Display for Currents
        HarmonicAnalysisDisplay haI = sheet.AddComponent<IHarmonicAnalysisDisplay>() as HarmonicAnalysisDisplay;
        if (haI == null)
          return;
        haI.LinkedDisplayName = reviewDisplay.UserName;
        displayName = program.ComponentManager.CreateUniqueName("Harmonic Display - Currents \"" + groupName + "\"");
        haI.UserName = displayName;
        haI.DisplayModel.DisplaySetup.ControlAreaStyle = HAControlAreaStyle.ShowExpression;

        List<List<IPWDataProvider>> allCurrentHarmonics = new List<List<IPWDataProvider>>();
        List<IPWDataProvider> currentHarmonics = new List<IPWDataProvider>();

        foreach (IPWDataProvider provider in currentHA)
        {
          // No null check follows: a provider that is not an ISourceNamesProvider fails on
          // DataSourceName.
          ISourceNamesProvider snp = provider as ISourceNamesProvider;
          // Set the 'real' source name for display
          IHATrace trace = haI.DisplayModel.DisplayLayout.CreateChannel(snp.DataSourceName);
          // Must add the channel after setting the source name
          haI.DisplayModel.DisplayLayout.AddChannel(trace);

          // The time display shows the formula's first input rather than the harmonic result;
          // three current providers give three inputs in the same order.
          IPWDataProvider ihPWProvider = (provider as IPWFormulaOperation).Inputs[0] as IPWDataProvider;
          currentHarmonics.Add(ihPWProvider);
        }
        // Despite its name, allCurrentHarmonics also receives the voltage list below: index 0
        // currents, index 1 voltages, giving one page named groupName with a currents pane and a
        // voltages pane.
        allCurrentHarmonics.Add(currentHarmonics);

        // Display for Voltages
        HarmonicAnalysisDisplay haV = sheet.AddComponent<IHarmonicAnalysisDisplay>() as HarmonicAnalysisDisplay;
        if (haV == null)
          return;
        haV.LinkedDisplayName = reviewDisplay.UserName;
        displayName = program.ComponentManager.CreateUniqueName("Harmonic Display - Voltages \"" + groupName + "\"");
        haV.UserName = displayName;
        haV.DisplayModel.DisplaySetup.ControlAreaStyle = HAControlAreaStyle.ShowExpression;

        {
          List<IPWDataProvider> voltageHarmonics = new List<IPWDataProvider>();

          foreach (IPWDataProvider provider in voltageHA)
          {
            ISourceNamesProvider snp = provider as ISourceNamesProvider;
            // Set the 'real' source name for display
            IHATrace trace = haV.DisplayModel.DisplayLayout.CreateChannel(snp.DataSourceName);
            // Must add the channel after setting the source name
            haV.DisplayModel.DisplayLayout.AddChannel(trace);

            IPWDataProvider ihPWProvider = (provider as IPWFormulaOperation).Inputs[0] as IPWDataProvider;
            voltageHarmonics.Add(ihPWProvider);
          }
          allCurrentHarmonics.Add(voltageHarmonics);

          AddSignalsToDisplay(allCurrentHarmonics, layout.Pages, groupName);
          
          // Here the cycle source is set before the empty-layout fallback, whereas the review
          // sheet sets it afterwards.
          PowerWizardDisplay.SetDisplayCycleSource(layout, null);
          
          if (layout.Pages.Count <= 0)
            layout.InitLayout();

          if (layout.Pages.Count > 0)
            layout.Pages.ActivePageIndex = 1;
        }
      }
      finally
      {
        sheet.UIState = originalState;
      }
    }

    /// <summary>
    /// Builds a phasor sheet: a time display plus a phasor display linked to it by user name. For
    /// each accepted page key, it adds a time display page with voltage and current panes and one
    /// phasor plot with a voltages group and a currents group.
    /// </summary>
    private void CreatePhasorSheet(IProgram program,
                                   string sheetName,
                                   string displayname,
                                   Dictionary<string, List<IPWDataProvider>> pagesVoltage,
                                   Dictionary<string, List<IPWDataProvider>> pagesCurrent,
                                   Dictionary<string, List<IPWDataProvider>> pagesVoltageFund,
                                   Dictionary<string, List<IPWDataProvider>> pagesCurrentFund,
                                   Dictionary<string, List<IPWDataProvider>> pagesAngleUtoU,
                                   Dictionary<string, List<IPWDataProvider>> pagesAngleUtoI,
                                   params string[] oldSheetNames)
    {
      IUserSheet sheet = GetOrCreateReadOnlyUserSheet(sheetName, oldSheetNames);
      if (sheet == null)
        return;

      UIState originalState = sheet.UIState;

      sheet.UIState = UIState.Configure;

      sheet.ClearSheet();

      IRestrictions restricions = sheet as IRestrictions;
      if (restricions != null)
      {
        restricions.Restrictions = RestrictionsType.ConfigureDopenabled;
      }

      try
      {
        Display phasorSheetDisplay = sheet.AddComponent<IDisplay>() as Display;
        if (phasorSheetDisplay == null)
          return;

        string displayName = program.ComponentManager.CreateUniqueName(displayname);
        phasorSheetDisplay.UserName = displayName;
        phasorSheetDisplay.AcquisitionView = AcquisitionView.Wfm_and_XY;
        phasorSheetDisplay.SetZoomStyle(ZoomModeType.GlobalAllTracesZoomed);

        ITimeDisplay phasorSheetDisplayInterface = phasorSheetDisplay.ComInterface as ITimeDisplay;
        if (phasorSheetDisplayInterface == null)
          return;

        DLayout phasorLayout = phasorSheetDisplayInterface.Layout;

        if (phasorLayout == null)
          return;

        while (phasorLayout.Pages.Count > 0)
        {
          phasorLayout.Pages[1].Delete();
        }

        if (phasorLayout?.LayoutProp?.PageProp is DPageProp page)
          page.YAnnoWidth = 200;

        PhasorDisplay pd = sheet.AddComponent<IPhasorDisplay>() as PhasorDisplay;
        if (pd == null)
          return;

        // Removes every existing plot first, so only the plots added below remain.
        while (pd.PhasorDataViewModel.Plots.Count > 0)
        {
          pd.PhasorDataViewModel.RemovePlot(pd.PhasorDataViewModel.Plots[0]);
        }
        pd.LinkedDisplayName = phasorSheetDisplay.UserName;
        pd.PhasorDataViewModel.Grid.OverrangeEnabled = true;

        // Pages are driven by the voltage dictionary's keys; a key missing from any other
        // dictionary is skipped silently.
        foreach (string key in pagesVoltage.Keys)
        {
          //key is the page name
          List<IPWDataProvider> vproviders, iproviders, ufund, ifund, phaseUtoU, phaseUtoI;
          // A page is built only when all six lists exist for the key, are non-empty and have
          // equal length. This matters because phasor i pairs phaseUtoU[i] with ufund[i] and
          // phaseUtoI[i] with ifund[i], and ufund[0] and ifund[0] give the normalization. Example:
          // three entries in each list yield one page with two panes and two groups of three
          // phasors.
          if (pagesVoltage.TryGetValue(key, out vproviders) &&
              pagesCurrent.TryGetValue(key, out iproviders) &&
              pagesVoltageFund.TryGetValue(key, out ufund) &&
              pagesCurrentFund.TryGetValue(key, out ifund) &&
              pagesAngleUtoU.TryGetValue(key, out phaseUtoU) &&
              pagesAngleUtoI.TryGetValue(key, out phaseUtoI) &&
              vproviders.Count != 0 &&
              vproviders.Count == iproviders.Count &&
              vproviders.Count == ufund.Count &&
              vproviders.Count == ifund.Count &&
              vproviders.Count == phaseUtoU.Count &&
              vproviders.Count == phaseUtoI.Count)
          {
            // Only voltages and currents go to the time display; the fundamentals and angles feed
            // the phasor plot alone.
            List<List<IPWDataProvider>> allProviders = new List<List<IPWDataProvider>>();
            allProviders.Add(vproviders);
            allProviders.Add(iproviders);
          
            AddSignalsToDisplay(allProviders,
              phasorLayout.Pages, key);

            // Runs once for every accepted key, after its page is added.
            PowerWizardDisplay.SetDisplayCycleSource(phasorLayout, null);

            PhasorPlotViewModel plot = pd.PhasorDataViewModel.AddPlot();

            PhasorGroupViewModel voltagesGroup = plot.AddGroup();
            if (voltagesGroup != null)
            {
              voltagesGroup.Name = Resources.IDS_PHASOR_GROUP_VOLTAGES;

              voltagesGroup.Normalization = PhasorNormalization.Custom;

              // Custom normalization scales the whole group by the first fundamental voltage
              // provider's DisplayFrom.
              voltagesGroup.NormalizationValue = ufund[0].DisplayFrom;

              int idx = 0;
              foreach (IPWDataProvider p in phaseUtoU)
              {
                PhasorViewModel phasorVs = voltagesGroup.AddPhasor();
                if (phasorVs != null)
                {
                  ISourceNamesProvider snp = p as ISourceNamesProvider;
                  // The angle comes from the phase provider and the magnitude from the fundamental
                  // at the same index; a provider without ISourceNamesProvider leaves that source
                  // null.
                  phasorVs.AngleSource = snp?.DataSourceName;

                  snp = ufund[idx++] as ISourceNamesProvider;
                  phasorVs.ValueSource = snp?.DataSourceName;
                }
              }

              // The currents group is created only inside the voltages branch, so a failed
              // voltages group also leaves out the currents.
              PhasorGroupViewModel currentsGroup = plot.AddGroup();
              if (currentsGroup != null)
              {
                currentsGroup.Name = Resources.IDS_PHASOR_GROUP_CURRENTS;

                currentsGroup.Normalization = PhasorNormalization.Custom;

                // The currents group is normalized in the same way by the first fundamental
                // current provider.
                currentsGroup.NormalizationValue = ifund[0].DisplayFrom;

                idx = 0;
                foreach (IPWDataProvider p in phaseUtoI)
                {
                  PhasorViewModel phasor = currentsGroup.AddPhasor();
                  if (phasor != null)
                  {
                    ISourceNamesProvider sp = p as ISourceNamesProvider;
                    phasor.AngleSource = sp?.DataSourceName;

                    sp = ifund[idx++] as ISourceNamesProvider;
                    phasor.ValueSource = sp?.DataSourceName;
                  }
                }
              }
            }
          }
        }

        // Applies after the loop, so a sheet with no accepted key still gets a layout.
        if (phasorLayout.Pages.Count <= 0)
          phasorLayout.InitLayout();

        if (phasorLayout.Pages.Count > 0)
          phasorLayout.Pages.ActivePageIndex = 1;
      }
      finally
      {
        sheet.UIState = originalState;
      }
    }


    /// <summary>
    /// Puts every non-empty inner list on one new page, one pane per list, with each data source
    /// name becoming a trace. The page is named pageName when that is non-empty, and its first pane
    /// is made active. Null input adds nothing, and if every inner list is empty no page is
    /// created.
    /// </summary>
    private void AddSignalsToDisplay(IReadOnlyList<IReadOnlyList<IPWDataProvider>> availableSignalDataProvider, DPages pages, string pageName)
    {
      if (availableSignalDataProvider == null)
        return;

      DPage tempCreatedPage = null;

      foreach (IReadOnlyList<IPWDataProvider> providerList in availableSignalDataProvider)
      {
        List<string> lstDataSources = new List<string>();
        foreach (IPWDataProvider signal in providerList)
        {
          ISourceNamesProvider sourceNamesProvider = signal as ISourceNamesProvider;
          // A provider that is not an ISourceNamesProvider ends the whole method: panes already
          // added stay, but the page is neither named nor given an active pane.
          if(sourceNamesProvider == null)
            return;

          lstDataSources.Add(sourceNamesProvider.DataSourceName);
        }
        if (lstDataSources.Count > 0)
          tempCreatedPage = AddDataSourcesToDisplayPane(pages, tempCreatedPage, lstDataSources);
      }
      if (tempCreatedPage != null)
      {
        if(!string.IsNullOrEmpty(pageName))
          tempCreatedPage.Name = pageName;
        if (tempCreatedPage.Panes.Count > 0)
          tempCreatedPage.Panes.ActivePaneIndex = 1;
        tempCreatedPage = null;
      }
    }

    /// <summary>
    /// Creates and activates a page when none is given, then adds one activated pane holding one
    /// trace per data source, each showing its zero line. It returns the page used even when the
    /// pane could not be added, so the caller keeps filling that page; null comes back only if page
    /// creation failed.
    /// </summary>
    private DPage AddDataSourcesToDisplayPane(DPages pages, DPage page, List<string> lstDataSources)
    {
      if (page == null)
      {
        page = pages.AddPage() as DPage;
        if (page == null)
          return page;

        page.Activate();
      }

      DPane pane = page?.Panes?.AddPane() as DPane;
      if (pane == null)
        return page;

      pane.Activate();

      foreach (string dataSource in lstDataSources)
      {
        // AddDataSource hands back the new trace through the out parameter; a null trace is
        // skipped but the loop goes on.
        pane.Traces.AddDataSource(out DTrace newTrace, dataSource);
        if (newTrace != null)
        {
          newTrace.Activate();
          if (newTrace.TraceProp is DTraceProp prop)
            prop.ShowZeroLine = true;
        }

        // Reset after each addition, so the first trace (index 1) ends up active.
        if (pane.Traces.Count > 0)
          pane.Traces.ActiveTraceIndex = 1;
      }
      return page;
    }

    /// <summary>
    /// Adds an XY display to the sheet and links its layout to the given time display.
    /// </summary>
    private void AddXYDisplayToUserSheet(IUserSheet userSheet, ITimeDisplay linkedDisplay)
    {
      IXYDisplay xyDisplay = userSheet.AddComponent<IXYDisplay>();
      xyDisplay.Layout.LinkedDisplay = linkedDisplay;
    }

    #endregion


    /// <summary>
    /// Releases the components container only when disposing is true, then lets the base control
    /// dispose itself.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

  }
}
