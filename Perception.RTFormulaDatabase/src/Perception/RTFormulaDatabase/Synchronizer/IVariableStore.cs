/*
 * Declares a store of output variables addressed by block name and variable name, with operations
 * to create, fetch, test for, remove and list them per block.
 */
using System;
using System.Collections.Generic;


namespace Perception.RTFormulaDatabase.Synchronizer
{
    public interface IVariableStore
    {
        NumericalOutputVariable CreateNumericalVariable(string blockName, string variableName);
        NumericalOutputVariable GetNumericalVariable(string blockName, string variableName);
        Boolean Contains(string blockName, string variableName);
        void Remove(OutputVariableBase variable);
        VariableStoreVariables Get(string blockName);
        IEnumerable<OutputVariableBase> GetInstances(string blockName);
    }
}
