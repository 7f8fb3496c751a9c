using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Perception.Common;
using Perception.Interfaces;

namespace Perception
{
    /// <summary>
    /// Creates and keeps the sheets of the workbench. Sheet classes are found by their [SheetInfoRetriever] or
    /// [SheetInformationProvider] attribute in the assemblies beside the program.
    /// </summary>
    public class SheetManager : ISheetManager, IManager<ISheet>, IRestrictionsID_Callback, IDisposable
    {
        private static SheetManager s_instance;
        private readonly List<ISheet> _sheets = new List<ISheet>();
        private List<Type> _sheetTypes;
        private readonly Dictionary<Type, SheetStartupBehavior> _startupBehaviors = new Dictionary<Type, SheetStartupBehavior>();

        public static SheetManager Instance
        {
            get { return s_instance ?? (s_instance = new SheetManager()); }
        }

        /// <summary>The folder searched for sheet assemblies: the program's folder unless set.</summary>
        public static string SheetFolder { get; set; }

        public event EventHandler<GenericEventArgs<ISheet>> ItemAdded;
        public event EventHandler<GenericEventArgs<ISheet>> ItemRemoved;
        public event EventHandler Cleared;

        public int Count
        {
            get { lock (_sheets) return _sheets.Count; }
        }

        public IList<ISheet> Sheets
        {
            get { lock (_sheets) return _sheets.ToArray(); }
        }

        /// <summary>The sheet classes of the assemblies beside the program.</summary>
        public IList<Type> SheetTypes
        {
            get
            {
                if (_sheetTypes == null)
                    _sheetTypes = FindSheetTypes(SheetFolder ?? Path.GetDirectoryName(Application.ExecutablePath));
                return _sheetTypes;
            }
        }

        /// <summary>The sheet classes of the assemblies (*.dll, *.exe) in the folder.</summary>
        public static List<Type> FindSheetTypes(string folder)
        {
            var types = new List<Type>();
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return types;
            var files = new List<string>(Directory.GetFiles(folder, "*.dll"));
            files.AddRange(Directory.GetFiles(folder, "*.exe"));
            foreach (string file in files)
            {
                Type[] assemblyTypes;
                try
                {
                    assemblyTypes = Assembly.LoadFrom(file).GetTypes();
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                catch (FileLoadException)
                {
                    continue;
                }
                catch (ReflectionTypeLoadException ex)
                {
                    assemblyTypes = ex.Types;
                }
                foreach (Type type in assemblyTypes)
                {
                    try
                    {
                        if (type == null || type.IsAbstract || !typeof(ISheet).IsAssignableFrom(type))
                            continue;
                        if (Attribute.IsDefined(type, typeof(SheetInfoRetrieverAttribute)) || Attribute.IsDefined(type, typeof(SheetInformationProviderAttribute)))
                            types.Add(type);
                    }
                    catch (TypeLoadException)
                    {
                        // A class whose fields need a library this runtime lacks (e.g. WPF under Mono) is no sheet here.
                    }
                }
            }
            return types;
        }

        /// <summary>The information provider of a sheet class, or null.</summary>
        public static ISheetInformationProvider GetInformationProvider(Type sheetType)
        {
            var attribute = (SheetInformationProviderAttribute)Attribute.GetCustomAttribute(sheetType, typeof(SheetInformationProviderAttribute));
            return attribute == null ? null : Activator.CreateInstance(attribute.ProviderType) as ISheetInformationProvider;
        }

        /// <summary>Creates a sheet of the class, named by its information provider unless a name is given.</summary>
        public ISheet Create(Type sheetType, string userName = null)
        {
            var sheet = (ISheet)Activator.CreateInstance(sheetType);
            if (!string.IsNullOrEmpty(userName))
                sheet.UserName = userName;
            else
            {
                ISheetInformationProvider provider = GetInformationProvider(sheetType);
                if (provider != null && string.IsNullOrEmpty(sheet.UserName))
                    sheet.UserName = provider.Name;
            }
            Add(sheet);
            return sheet;
        }

        public void Add(ISheet sheet)
        {
            lock (_sheets)
            {
                if (sheet == null || _sheets.Contains(sheet))
                    return;
                _sheets.Add(sheet);
            }
            ItemAdded?.Invoke(this, new GenericEventArgs<ISheet>(sheet));
        }

        public void Remove(ISheet sheet)
        {
            bool removed;
            lock (_sheets)
                removed = _sheets.Remove(sheet);
            if (removed)
                ItemRemoved?.Invoke(this, new GenericEventArgs<ISheet>(sheet));
        }

        /// <summary>Removes the sheet and disposes it.</summary>
        public void Destroy(ISheet sheet)
        {
            if (sheet == null)
                return;
            Remove(sheet);
            var disposable = sheet as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }

        /// <summary>The sheet of the active window of the workbench's main window.</summary>
        public ISheet GetActiveSheet()
        {
            IProgram program = ProgramProvider.Program;
            Form workbook = program == null || program.Workbench == null ? null : program.Workbench.PrimaryWorkbook as Form;
            return workbook == null ? null : Misc.GetContainedSheet(workbook.ActiveMdiChild);
        }

        public ISheet this[string userName]
        {
            get
            {
                lock (_sheets)
                    return _sheets.Find(s => string.Equals(s.UserName, userName, StringComparison.OrdinalIgnoreCase));
            }
        }

        public ISheet this[int index]
        {
            get { lock (_sheets) return _sheets[index]; }
        }

        /// <summary>The prefix and postfix joined by a space, numbered from 2 while an open sheet has that name.</summary>
        public string CreateUniqueName(string prefix, string postfix)
        {
            return CreateUniqueName(prefix, postfix, name => this[name] != null);
        }

        /// <summary>The prefix and postfix joined by a space, numbered from 2 while the name is taken.</summary>
        internal static string CreateUniqueName(string prefix, string postfix, Func<string, bool> taken)
        {
            string name = string.IsNullOrEmpty(postfix) ? prefix : prefix + " " + postfix;
            string candidate = name;
            for (int i = 2; taken(candidate); i++)
                candidate = name + " (" + i + ")";
            return candidate;
        }

        /// <summary>Shows the window of the sheet in the workbench's main window and activates it.</summary>
        public void Show(ISheet sheet)
        {
            Form window = GetSheetWindow(sheet);
            if (window == null)
                return;
            window.Show();
            window.Activate();
        }

        /// <summary>Hides the window of the sheet; the sheet stays loaded.</summary>
        public void Hide(ISheet sheet)
        {
            Form window = GetSheetWindow(sheet);
            if (window != null)
                window.Hide();
        }

        private static Form GetSheetWindow(ISheet sheet)
        {
            IProgram program = ProgramProvider.Program;
            Form workbook = program == null || program.Workbench == null ? null : program.Workbench.PrimaryWorkbook as Form;
            if (workbook == null || sheet == null)
                return null;
            foreach (Form child in workbook.MdiChildren)
                if (Misc.GetContainedSheet(child) == sheet)
                    return child;
            return null;
        }

        public void SetStartupBehavior(Type sheetType, SheetStartupBehavior behavior)
        {
            lock (_startupBehaviors)
                _startupBehaviors[sheetType] = behavior;
        }

        /// <summary>How the program shows sheets of the type when it starts (DefaultVisible unless set).</summary>
        public SheetStartupBehavior GetStartupBehavior(Type sheetType)
        {
            lock (_startupBehaviors)
            {
                SheetStartupBehavior behavior;
                return _startupBehaviors.TryGetValue(sheetType, out behavior) ? behavior : SheetStartupBehavior.DefaultVisible;
            }
        }

        public IEnumerator<ISheet> GetEnumerator()
        {
            return Sheets.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        System.Collections.ObjectModel.ReadOnlyCollection<T> ISheetManager.GetAllOfType<T>()
        {
            return GetAllOfType<T>().AsReadOnly();
        }

        public List<T> GetAllOfType<T>()
        {
            var result = new List<T>();
            lock (_sheets)
                foreach (ISheet sheet in _sheets)
                    if (sheet is T)
                        result.Add((T)sheet);
            return result;
        }

        public List<Type> GetAllLoadedTypes<T>()
        {
            var result = new List<Type>();
            foreach (Type type in SheetTypes)
                if (typeof(T).IsAssignableFrom(type))
                    result.Add(type);
            return result;
        }

        /// <summary>Whether the sheet belongs to a CSI product, which needs the CSI licence option.</summary>
        public bool IsCSISheet(ISheet sheet)
        {
            return sheet is ICSISheet;
        }

        /// <summary>The base restriction ID of the sheet that holds the component (its BaseRestrictions), -1 where there is none.</summary>
        public int GetRestrictionsID(object component)
        {
            Control control = component as Control;
            while (control != null && !(control is ISheet))
                control = control.Parent;
            var attribute = control == null ? null : (SheetInfoRetrieverAttribute)Attribute.GetCustomAttribute(control.GetType(), typeof(SheetInfoRetrieverAttribute));
            var retriever = attribute == null ? null : Activator.CreateInstance(attribute.RetrieverType) as ISheetInfoRetriever;
            object information = null;
            retriever?.GetInformation(InformationItem.BaseRestrictions, out information);
            return information is RestrictionBase ? (int)(RestrictionBase)information : -1;
        }

        /// <summary>Adds the preferences of the sheets that have their own.</summary>
        public static void AddPreferences(List<ISettings> settings)
        {
            foreach (ISheet sheet in Instance.Sheets)
            {
                var sheetSettings = sheet as ISettings;
                if (sheetSettings != null && !settings.Contains(sheetSettings))
                    settings.Add(sheetSettings);
            }
        }

        /// <summary>Destroys every sheet.</summary>
        public void Clear()
        {
            foreach (ISheet sheet in Sheets)
                Destroy(sheet);
            Cleared?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
