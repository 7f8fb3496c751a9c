/*
 * Supplies completion lookups for a formula editor through IDataProvider. It matches source names
 * from the main frame's RTFSources, names of saved formulas, and names of registered real-time
 * functions. Calls carrying a PrefixInfo whose Info is 1 go to the global function registry. Any
 * other call falls back to the source and formula lookups. GetDescription builds a signature and
 * help text for a function, and disposing only drops the held references.
 */
using Perception.Common;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Perception.RTFormulaDatabase.Controls
{
	public class RTFDBDataProvider : IDataProvider, IDisposable
	{
		private bool disposedValue;
		private CtrlMainFrame m_Mainframe;

		private RTFormulas m_Formulas;

		private RTFSources m_Sources;

		public RTFDBDataProvider(CtrlMainFrame mainframe, RTFormulas formulas)
		{
			this.m_Mainframe = mainframe;
			// Null-conditional: a null main frame leaves m_Sources null, and GetData and
			// IsValueExact then skip the source lookup.
			this.m_Sources = this.m_Mainframe?.RTFSources;
			this.m_Formulas = formulas;
		}

		internal IRTFunctionInfo GetFunction(string strName)
		{
			return RTFunctionInfos.Instance[strName];
		}

		/// <summary>
		/// Returns source names matching the query with a trailing "*" wildcard, or an empty list,
		/// never null, when there are no sources or no matches.
		/// </summary>
		private List<string> GetData(string strQuery)
		{
			List<string> strValues = new List<string>();
			if (this.m_Sources != null)
			{
				List<string> sources;
				this.m_Sources.GetNames(strQuery + "*", Perception.Interfaces.RTFormulas.RTFSourceType.All, out sources);
				if (sources != null)
				{
					strValues.AddRange(sources);
				}
			}
			return strValues;
		}

		private string GetParamType(RTFunctionInputParameterType parameterType)
		{
			return InputParameterHelper.ConvertToString(parameterType);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag makes repeated calls no-ops; only references are cleared and nothing else
			// is released.
			if (!disposedValue)
			{
				if (disposing)
				{
					this.m_Sources = null;
					this.m_Mainframe = null;
					this.m_Formulas = null;
				}
				disposedValue = true;
			}
		}

		List<string> IDataProvider.GetValuesStartingWith(string strQuery)
		{
			return GetData(strQuery);
		}

		List<string> IDataProvider.GetValuesStartingWith(string strQuery, PrefixInfo Info)
		{
			List<string> strValues = new List<string>();
			// Info.Info is boxed, and only the value 1 routes to function names; null or any other
			// value uses the source and formula lookups.
			if (Info.Info != null && (int)Info.Info == 1)
			{
				// The escaped pattern is not anchored, so IsMatch accepts the query anywhere in a
				// function name, ignoring case.
				Regex query = new Regex(Regex.Escape(strQuery) + ".*", RegexOptions.IgnoreCase);
				foreach (IRTFunctionInfo function in RTFunctionInfos.Instance)
				{
					if (query.IsMatch(function.Name))
					{
						strValues.Add(function.Name);
					}
				}
			}
			else
			{
				strValues = ((IDataProvider)this).GetValuesStartingWith(strQuery);
			}
			return strValues;
		}

		bool IDataProvider.IsValueExact(string strName)
		{
			if (this.m_Sources != null && this.m_Sources.EntryExists(strName))
			{
				return true;
			}
			RTFormulas mFormulas = this.m_Formulas;
			if (mFormulas != null)
			{
				foreach (RTFormula mFormula in mFormulas)
				{
					if (mFormula != null && mFormula.Name != null)
					{
						// A formula name counts only in its qualified form, for example
						// "Active.RTFormulas.Total", and the comparison is case-sensitive.
						string strRF = $"{"Active.RTFormulas"}.{mFormula.Name}";
						if (string.Compare(strRF, strName) == 0)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		bool IDataProvider.IsValueExact(string strName, PrefixInfo Info)
		{
			bool isExact = false;
			if (Info.Info != null && (int)Info.Info == 1)
			{
				isExact = GetFunction(strName) != null;
			}
			else
			{
				isExact = ((IDataProvider)this).IsValueExact(strName);
			}
			return isExact;
		}

		List<PrefixInfo> IDataProvider.GetPrefixes()
		{
			List<PrefixInfo> prefixes = new List<PrefixInfo>();
			prefixes.Add(new PrefixInfo('@', '(', 1));
			prefixes.Add(new PrefixInfo('(', '(', 2));
			prefixes.Add(new PrefixInfo(';', '(', 3));
			return prefixes;
		}

		string IDataProvider.GetDescription(string strName, PrefixInfo Info)
		{
			string description = null;
			IRTFunctionInfo getFunction = GetFunction(strName);
			if (getFunction != null)
			{
				description = getFunction.Name + "(";
				// Both loops run to ParameterDescriptions.Length, so ParameterNames and
				// ParameterTypes must be at least as long. Each optional parameter opens a bracket
				// here, and the second loop closes them all: three parameters with minimum 1 give
				// "F(a: T; [ b: T; [ c: T ] ])".
				for (int i = 0; i < getFunction.ParameterDescriptions.Length; i++)
				{
					if (i != 0)
					{
						description += "; ";
					}
					if (i >= getFunction.MinimumParameterCount)
					{
						description += "[ ";
					}
					string paramType = GetParamType(getFunction.ParameterTypes[i]);
					description = description + getFunction.ParameterNames[i] + ": " + paramType;
				}
				for (int j = 0; j < getFunction.ParameterDescriptions.Length; j++)
				{
					if (j >= getFunction.MinimumParameterCount)
					{
						description += " ]";
					}
				}
				// Replacing ". " puts each sentence of the function's description on its own line
				// below the separator.
				description = description + ")\r\n--------------\r\n" + getFunction.Description.Replace(". ", ".\r\n");
			}
			return description;
		}

		void IDisposable.Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
