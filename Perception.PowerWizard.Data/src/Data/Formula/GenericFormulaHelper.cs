/*
 * Builds formula operation graphs by asking an IPWFormulaFactory for operations of a given
 * PWFormulas kind with positional inputs, and keeps the ones meant to persist in an ordered list
 * exposed through Operations. Most kinds come as a pair: a Create method returns a bare operation
 * that is not recorded, so it can be nested as an input of another operation, while the Add method
 * also sets Name and GroupName and appends the operation to the list in call order. The averaging
 * and fluctuation helpers read the global Preferences settings to choose a timed or a sample-count
 * statistic, derive the new names from the source operation's name, and collect the results in a
 * list the caller supplies. Static helpers set or copy display properties between operations, and
 * disposal clears the list and drops the factory.
 */
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.Data.Formula
{
    internal class GenericFormulaHelper : IDisposable
    {
        /// <summary>
        /// Selects which of the three fixed separator lines AddCommentSeperator registers as a
        /// comment.
        /// </summary>
        internal enum Seperators
        {
            asterix = 0,
            equals = 1,
            dash = 2
        }

        /// <summary>
        /// Ordered list of the operations registered through an Add method or AddOperations.
        /// Operations built by a Create method or by CreateIFInternal only enter it if the caller
        /// passes them back in, for example through AddOperations.
        /// </summary>
        private List<IPWFormulaOperation> _alloperations = new List<IPWFormulaOperation>();
        /// <summary>
        /// Factory that builds every operation in this class; it is set once in the constructor and
        /// cleared by Dispose.
        /// </summary>
        private IPWFormulaFactory _factory;
        /// <summary>
        /// Snapshot of the factory's IsRTFDB flag taken in the constructor, so a later change on
        /// the factory is not reflected by IsRTFDB.
        /// </summary>
        private bool _isRTFDB;

        /// <summary>
        /// Comment text for the asterix separator, and also the value AddCommentSeperator starts
        /// from before its switch.
        /// </summary>
        private static string sep_asterix = "*************************************************************************************";

        private static string sep_equals = "=====================================================================================";

        private static string sep_dash =
                            "-------------------------------------------------------------------------------------";

        //To detect redundant calls
        private bool disposedValue;

        /// <summary>
        /// The factory must not be null, because its IsRTFDB flag is read at once; the helper
        /// starts with an empty operation list.
        /// </summary>
        public GenericFormulaHelper(IPWFormulaFactory factory)
        {
            _factory = factory;
            _isRTFDB = _factory.IsRTFDB;

        }

        /// <summary>
        /// Exposes the live list through a read-only view, so callers see operations added later;
        /// after Dispose the backing field is null and this returns null.
        /// </summary>
        public IReadOnlyList<IPWFormulaOperation> Operations => _alloperations;

        public bool IsRTFDB => _isRTFDB;


        /// <summary>
        /// Returns a PI operation cast to an input without registering it; the result is null if
        /// the factory's operation does not implement IPWFormulaInput.
        /// </summary>
        public IPWFormulaInput CreatePI()
        {
            return _factory.CreateOperation(PWFormulas.PI) as IPWFormulaInput;
        }

        /// <summary>
        /// Maps the enum value to one of the static lines and registers it through AddComment. A
        /// value outside the three members falls to the default branch and keeps the asterix line
        /// set before the switch; for example (Seperators)7 yields the asterix separator.
        /// </summary>
        internal IPWFormulaInput AddCommentSeperator(Seperators sepchar)
        {
            string seperator = sep_asterix;
            switch (sepchar)
            {
                case Seperators.equals:
                    seperator = sep_equals;
                    break;
                case Seperators.dash:
                    seperator = sep_dash;
                    break;
                case Seperators.asterix:
                    seperator = sep_asterix;
                    break;
                default:
                    break;
            }

            return AddComment(seperator);
        }

        /// <summary>
        /// Wraps the text in a FormulaStringInput, registers a Comment operation and returns it as
        /// an input; unlike most Add methods it sets no Name or GroupName.
        /// </summary>
        internal IPWFormulaInput AddComment(string comment)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.Comment, new FormulaStringInput(comment));
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }


        /// <summary>
        /// Region markers are ordinary registered operations. Nothing here checks that a start has
        /// a matching AddRegionEnd with the same name, so the caller keeps starts and ends paired
        /// and in order.
        /// </summary>
        internal IPWFormulaInput AddRegionStart(string regionname)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.RegionStart, new FormulaStringInput(regionname));
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers the closing marker for a region opened by AddRegionStart; it must be called
        /// after the operations that belong inside the region, since list order is call order.
        /// </summary>
        internal IPWFormulaInput AddRegionEnd(string regionname)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.RegionEnd, new FormulaStringInput(regionname));
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Builds an unnamed, unregistered alias over an existing input.
        /// </summary>
        private IPWFormulaOperation CreateAddAliasInternal(IPWFormulaInput input)
        {
            return _factory.CreateOperation(PWFormulas.Alias, input);
        }

        /// <summary>
        /// Builds a named alias whose input is a FormulaLink to that same name and returns the
        /// operation type without registering it, so the caller decides whether and when to add it.
        /// </summary>
        internal IPWFormulaOperation CreateAddAliasInternal(string name, string groupName)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.Alias, new FormulaLink(name));
            operation.Name = name;
            operation.GroupName = groupName;
            return operation;
        }

        /// <summary>
        /// Registers an alias that exposes an existing input under a new name and group;
        /// AddLinkedMeanItem relies on this to re-publish a source formula in an Average group.
        /// </summary>
        internal IPWFormulaInput AddAlias(string name, string groupName, IPWFormulaInput input)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.Alias, input);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }
        /// <summary>
        /// Same construction as CreateAddAliasInternal(string, string) but cast to an input; it is
        /// not registered and is null if the cast fails.
        /// </summary>
        internal IPWFormulaInput CreateAlias(string name, string groupName)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.Alias, new FormulaLink(name));

            operation.Name = name;
            operation.GroupName = groupName;

            return operation as IPWFormulaInput;
        }
        /// <summary>
        /// Registers a named alias whose value is a numeric constant wrapped in
        /// FormulaNumericalInput.
        /// </summary>
        internal IPWFormulaInput AddAlias(string name, string groupName, double value)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.Alias, new FormulaNumericalInput(value));

            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a named alias whose value is a string constant wrapped in FormulaStringInput.
        /// </summary>
        internal IPWFormulaInput AddAlias(string name, string groupName, string value)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.Alias, new FormulaStringInput(value));

            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Appends operations built elsewhere, keeping their order; a null or empty list leaves the
        /// collection untouched. Entries are not checked for null or for duplicates already in the
        /// list.
        /// </summary>
        internal void AddOperations(IReadOnlyList<IPWFormulaOperation> operations)
        {
            if (operations == null || operations.Count == 0)
                return;

            _alloperations.AddRange(operations);
        }


        /// <summary>
        /// Builds a per-cycle RPM analysis from a waveform and a cycle source without registering
        /// it.
        /// </summary>
        internal IPWFormulaInput CreateCycleRPM(IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            var res = CreateCycleRPMInternal(inputWave, cycleInput);
            return res as IPWFormulaInput;
        }

        private IPWFormulaOperation CreateCycleRPMInternal(IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            return _factory.CreateOperation(PWFormulas.AnalyzeCycleRPM, inputWave, cycleInput);
        }

        /// <summary>
        /// Registered, named form of CreateCycleRPM; the wave is passed before the cycle input,
        /// matching the factory's positional order.
        /// </summary>
        internal IPWFormulaInput AddCycleRPM(string name, string groupName, IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            var operation = CreateCycleRPMInternal(inputWave, cycleInput);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a per-cycle RMS analysis; there is no Create counterpart, so the factory is
        /// called directly here.
        /// </summary>
        internal IPWFormulaInput AddCycleRMS(string name, string groupName, IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.AnalyzeCycleRMS, inputWave, cycleInput);

            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Unregistered per-cycle mean, meant to be nested as an input of another operation.
        /// </summary>
        internal IPWFormulaInput CreateCycleMean(IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            var res = CreateCycleMeanInternal(inputWave, cycleInput);
            return res as IPWFormulaInput;
        }

        private IPWFormulaOperation CreateCycleMeanInternal(IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            return _factory.CreateOperation(PWFormulas.AnalyzeCycleMean, inputWave, cycleInput);
        }

        /// <summary>
        /// Registered per-cycle mean; it shares its construction with CreateCycleMean through the
        /// private builder, so both yield the same operation kind.
        /// </summary>
        internal IPWFormulaInput AddCycleMean(string name, string groupName, IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            var operation = CreateCycleMeanInternal(inputWave, cycleInput);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }
        /// <summary>
        /// Unregistered per-cycle TC average; this kind comes from the statistics family rather
        /// than the analyze family used by the other cycle methods.
        /// </summary>
        internal IPWFormulaInput CreateCycleTCAverage(IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            var res = CreateCycleTCAverageInternal(inputWave, cycleInput);
            return res as IPWFormulaInput;
        }

        private IPWFormulaOperation CreateCycleTCAverageInternal(IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            return _factory.CreateOperation(PWFormulas.StatisticsCycleTCAverage, inputWave, cycleInput);
        }

        /// <summary>
        /// Registered, named per-cycle TC average built by the same private builder as
        /// CreateCycleTCAverage.
        /// </summary>
        internal IPWFormulaInput AddCycleTCAverage(string name, string groupName, IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            var operation = CreateCycleTCAverageInternal(inputWave, cycleInput);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Unregistered per-cycle maximum of the wave over the cycles given by cycleInput.
        /// </summary>
        internal IPWFormulaInput CreateCycleMax(IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            var res = CreateCycleMaxInternal(inputWave, cycleInput);
            return res as IPWFormulaInput;
        }

        private IPWFormulaOperation CreateCycleMaxInternal(IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            return _factory.CreateOperation(PWFormulas.AnalyzeCycleMax, inputWave, cycleInput);
        }

        /// <summary>
        /// Registered, named per-cycle maximum.
        /// </summary>
        internal IPWFormulaInput AddCycleMax(string name, string groupName, IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            var operation = CreateCycleMaxInternal(inputWave, cycleInput);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Unregistered per-cycle minimum of the wave over the cycles given by cycleInput.
        /// </summary>
        internal IPWFormulaInput CreateCycleMin(IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            var res = CreateCycleMinInternal(inputWave, cycleInput);
            return res as IPWFormulaInput;
        }

        private IPWFormulaOperation CreateCycleMinInternal(IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            return _factory.CreateOperation(PWFormulas.AnalyzeCycleMin, inputWave, cycleInput);
        }

        /// <summary>
        /// Registered, named per-cycle minimum.
        /// </summary>
        internal IPWFormulaInput AddCycleMin(string name, string groupName, IPWFormulaInput inputWave, IPWFormulaInput cycleInput)
        {
            var operation = CreateCycleMinInternal(inputWave, cycleInput);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }


        /// <summary>
        /// Unregistered timed mean over the window given by timeInput; unlike AddTimedMean it
        /// leaves SignalType untouched.
        /// </summary>
        internal IPWFormulaInput CreateTimedMean(IPWFormulaInput input, IPWFormulaInput timeInput)
        {
            var res = CreateTimedMeanInternal(input, timeInput);
            return res as IPWFormulaInput;
        }

        private IPWFormulaOperation CreateTimedMeanInternal(IPWFormulaInput input, IPWFormulaInput timeInput)
        {
            return _factory.CreateOperation(PWFormulas.StatisticsTimedMean, input, timeInput);
        }

        /// <summary>
        /// Registers a timed mean and sets its signal type to Invalid when the operation is also an
        /// input. If that cast fails the operation stays registered but null is returned. The
        /// private overload that takes an object source routes here after building the name.
        /// </summary>
        internal IPWFormulaInput AddTimedMean(string name, string groupName, IPWFormulaInput input, IPWFormulaInput timeInput)
        {
            var operation = CreateTimedMeanInternal(input, timeInput);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            var res = operation as IPWFormulaInput;
            if (res != null)
                res.SignalType = PWSignalType.Invalid;

            return res;
        }

        /// <summary>
        /// Unregistered mean over the sample count given by samplesInput; SignalType is left as the
        /// factory set it.
        /// </summary>
        internal IPWFormulaInput CreateNumSamplesMean(IPWFormulaInput input, IPWFormulaInput samplesInput)
        {
            var res = CreateNumSamplesMeanInternal(input, samplesInput);
            return res as IPWFormulaInput;
        }

        private IPWFormulaOperation CreateNumSamplesMeanInternal(IPWFormulaInput input, IPWFormulaInput samplesInput)
        {
            return _factory.CreateOperation(PWFormulas.StatisticsNumSamplesMean, input, samplesInput);
        }

        /// <summary>
        /// Registers a sample-count mean and marks its signal type Invalid, the same way
        /// AddTimedMean does; null is returned if the operation is not an input.
        /// </summary>
        internal IPWFormulaInput AddNumSamplesMean(string name, string groupName, IPWFormulaInput input, IPWFormulaInput samplesInput)
        {
            var operation = CreateNumSamplesMeanInternal(input, samplesInput);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            var res = operation as IPWFormulaInput;
            if (res != null)
                res.SignalType = PWSignalType.Invalid;

            return res;
        }

        /// <summary>
        /// Unregistered timed standard deviation; the bessel compensation input is the third
        /// positional input after the source and the time window.
        /// </summary>
        internal IPWFormulaInput CreateTimedStdDev(IPWFormulaInput input, IPWFormulaInput timeInput, IPWFormulaInput besselCompensationInput)
        {
            var res = CreateTimedStdDevInternal(input, timeInput, besselCompensationInput);
            return res as IPWFormulaInput;
        }

        private IPWFormulaOperation CreateTimedStdDevInternal(IPWFormulaInput input, IPWFormulaInput timeInput, IPWFormulaInput besselCompensationInput)
        {
            return _factory.CreateOperation(PWFormulas.StatisticsTimedStdDev, input, timeInput, besselCompensationInput);
        }

        /// <summary>
        /// Registers a timed standard deviation and marks its signal type Invalid when the
        /// operation is an input.
        /// </summary>
        internal IPWFormulaInput AddTimedStdDev(string name, string groupName, IPWFormulaInput input, IPWFormulaInput timeInput, IPWFormulaInput besselCompensationInput)
        {
            var operation = CreateTimedStdDevInternal(input, timeInput, besselCompensationInput);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            var res = operation as IPWFormulaInput;
            if (res != null)
                res.SignalType = PWSignalType.Invalid;

            return res;
        }

        /// <summary>
        /// Unregistered sample-count standard deviation with the bessel compensation input in third
        /// position.
        /// </summary>
        internal IPWFormulaInput CreateNumSamplesStdDev(IPWFormulaInput input, IPWFormulaInput samplesInput, IPWFormulaInput besselCompensationInput)
        {
            var res = CreateNumSamplesStdDevInternal(input, samplesInput, besselCompensationInput);
            return res as IPWFormulaInput;
        }

        private IPWFormulaOperation CreateNumSamplesStdDevInternal(IPWFormulaInput input, IPWFormulaInput samplesInput, IPWFormulaInput besselCompensationInput)
        {
            return _factory.CreateOperation(PWFormulas.StatisticsNumSamplesStdDev, input, samplesInput, besselCompensationInput);
        }

        /// <summary>
        /// Registers a sample-count standard deviation and marks its signal type Invalid when the
        /// operation is an input.
        /// </summary>
        internal IPWFormulaInput AddNumSamplesStdDev(string name, string groupName, IPWFormulaInput input, IPWFormulaInput samplesInput, IPWFormulaInput besselCompensationInput)
        {
            var operation = CreateNumSamplesStdDevInternal(input, samplesInput, besselCompensationInput);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            var res = operation as IPWFormulaInput;
            if (res != null)
                res.SignalType = PWSignalType.Invalid;

            return res;
        }

        /// <summary>
        /// Passes the sample count and bessel compensation as variable names wrapped in string
        /// inputs rather than computed inputs, then follows the input overload, so the result is
        /// registered and marked Invalid the same way.
        /// </summary>
        internal IPWFormulaInput AddNumSamplesStdDev(string name, string groupName, IPWFormulaInput input, string samplesVariableName, string besselCompensationVariableName)
        {
            var res = AddNumSamplesStdDev(name, groupName, input, new FormulaStringInput(samplesVariableName),
                                        new FormulaStringInput(besselCompensationVariableName));
            return res;
        }


        /// <summary>
        /// Unregistered fundamental phase between a voltage and a current; arguments reach the
        /// factory in the order voltage, current, cycles, minimum fundamental frequency.
        /// </summary>
        internal IPWFormulaInput CreateCycleFundamentalPhase(IPWFormulaInput voltage, IPWFormulaInput current, IPWFormulaInput cycles, IPWFormulaInput minFundamentalFrequency)
        {
            var res = CreateCycleFundamentalPhaseInternal(voltage, current, cycles, minFundamentalFrequency);
            return res as IPWFormulaInput;
        }

        private IPWFormulaOperation CreateCycleFundamentalPhaseInternal(IPWFormulaInput voltage, IPWFormulaInput current, IPWFormulaInput cycles, IPWFormulaInput minFundamentalFrequency)
        {
            return _factory.CreateOperation(PWFormulas.AnalyzeCycleFundamentalPhase, voltage, current, cycles, minFundamentalFrequency);
        }

        /// <summary>
        /// Registered, named form of CreateCycleFundamentalPhase using the same private builder and
        /// argument order.
        /// </summary>
        internal IPWFormulaInput AddCycleFundamentalPhase(string name, string groupName, IPWFormulaInput voltage, IPWFormulaInput current, IPWFormulaInput cycles, IPWFormulaInput minFundamentalFrequency)
        {
            var operation = CreateCycleFundamentalPhaseInternal(voltage, current, cycles, minFundamentalFrequency);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a per-cycle RMS of the fundamental, passing source, cycles and minimum
        /// fundamental frequency in that order.
        /// </summary>
        internal IPWFormulaInput AddCycleFundamentalRMS(string name, string groupName, IPWFormulaInput input, IPWFormulaInput cycles, IPWFormulaInput minFundamentalFrequency)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.AnalyzeCycleFundamentalRMS, input, cycles, minFundamentalFrequency);

            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a per-cycle harmonics analysis; its third input is the rated fundamental
        /// frequency, not a minimum frequency as in the fundamental methods.
        /// </summary>
        internal IPWFormulaInput AddCycleHarmonicsIEC61000(string name, string groupName, IPWFormulaInput input, IPWFormulaInput cycles, IPWFormulaInput ratedFundamentalFrequency)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.AnalyzeCycleHarmonicsIEC61000, input, cycles, ratedFundamentalFrequency);

            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers an absolute-value operation over a single input.
        /// </summary>
        internal IPWFormulaInput AddAbs(string name, string groupName, IPWFormulaInput input)
        {
            var operation = CreateAbsInternal(input);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Builds an Abs operation with two inputs, the formula followed by the constant wrapped as
        /// a numeric input; it is not registered.
        /// </summary>
        internal IPWFormulaInput CreateAbs(IPWFormulaInput input, double value)
        {
            var operation = CreateAbsInternal(input, new FormulaNumericalInput(value));
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Forwards any number of inputs to the Abs operation in the given order without
        /// registering it.
        /// </summary>
        internal IPWFormulaInput CreateAbs(params IPWFormulaInput[] inputs)
        {
            var operation = CreateAbsInternal(inputs);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Shared Abs builder used by AddAbs and both CreateAbs overloads.
        /// </summary>
        private IPWFormulaOperation CreateAbsInternal(params IPWFormulaInput[] inputs)
        {
            return _factory.CreateOperation(PWFormulas.Abs, inputs);
        }

        /// <summary>
        /// Registers a division with the dividend first and the divider second, the order the
        /// factory receives them in.
        /// </summary>
        internal IPWFormulaInput AddDivide(string name, string groupName, IPWFormulaInput input, IPWFormulaInput divider)
        {
            var operation = CreateDivideInternal(input, divider);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Wraps a constant divider before delegating; for example divider 2 becomes
        /// FormulaNumericalInput(2), and the registered operation divides input by that constant.
        /// </summary>
        internal IPWFormulaInput AddDivide(string name, string groupName, IPWFormulaInput input, double divider)
        {
            return AddDivide(name, groupName, input, new FormulaNumericalInput(divider));
        }

        /// <summary>
        /// Unregistered division of an input by a constant, built by the same private builder as
        /// AddDivide.
        /// </summary>
        internal IPWFormulaInput CreateDivide(IPWFormulaInput input, double divider)
        {
            var operation = CreateDivideInternal(input, new FormulaNumericalInput(divider));
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Unregistered division over inputs in the order given, with the first taken as the
        /// dividend by the other overloads' convention.
        /// </summary>
        internal IPWFormulaInput CreateDivide(params IPWFormulaInput[] inputs)
        {
            var operation = CreateDivideInternal(inputs);
            return operation as IPWFormulaInput;
        }
        /// <summary>
        /// Shared Divide builder used by every divide method here.
        /// </summary>
        private IPWFormulaOperation CreateDivideInternal(params IPWFormulaInput[] inputs)
        {
            return _factory.CreateOperation(PWFormulas.Divide, inputs);
        }

        /// <summary>
        /// Shared Sum builder; the inputs are forwarded in the order received.
        /// </summary>
        private IPWFormulaOperation CreateSumInternal(params IPWFormulaInput[] inputs)
        {
            return _factory.CreateOperation(PWFormulas.Sum, inputs);
        }

        /// <summary>
        /// Unregistered sum, for nesting inside another operation.
        /// </summary>
        internal IPWFormulaInput CreateSum(params IPWFormulaInput[] inputs)
        {
            var operation = CreateSumInternal(inputs);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a named sum over any number of inputs.
        /// </summary>
        internal IPWFormulaInput AddSum(string name, string groupName, params IPWFormulaInput[] inputs)
        {
            var operation = CreateSumInternal(inputs);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }


        /// <summary>
        /// Shared Subtraction builder; input order is kept as given, so swapping arguments changes
        /// which value is subtracted from which.
        /// </summary>
        private IPWFormulaOperation CreateSubtractInternal(params IPWFormulaInput[] inputs)
        {
            return _factory.CreateOperation(PWFormulas.Subtraction, inputs);
        }

        /// <summary>
        /// Unregistered subtraction over inputs in the given order.
        /// </summary>
        internal IPWFormulaInput CreateSubtract(params IPWFormulaInput[] inputs)
        {
            var operation = CreateSubtractInternal(inputs);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a named subtraction over inputs in the given order.
        /// </summary>
        internal IPWFormulaInput AddSubtract(string name, string groupName, params IPWFormulaInput[] inputs)
        {
            var operation = CreateSubtractInternal(inputs);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Shared square-root builder for CreateSqrt and AddSqrt.
        /// </summary>
        private IPWFormulaOperation CreateSqrtInternal(IPWFormulaInput input)
        {
            return _factory.CreateOperation(PWFormulas.SquareRoot, input);
        }

        /// <summary>
        /// Unregistered square root, for example over a sum of squares built with CreateSum and
        /// CreateMultiplication.
        /// </summary>
        internal IPWFormulaInput CreateSqrt(IPWFormulaInput input)
        {
            var operation = CreateSqrtInternal(input);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a named square root of one input.
        /// </summary>
        internal IPWFormulaInput AddSqrt(string name, string groupName, IPWFormulaInput input)
        {
            var operation = CreateSqrtInternal(input);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }


        /// <summary>
        /// Shared Multiplication builder; inputs are forwarded in order.
        /// </summary>
        private IPWFormulaOperation CreateMultiplicationInternal(params IPWFormulaInput[] inputs)
        {
            return _factory.CreateOperation(PWFormulas.Multiplication, inputs);
        }

        /// <summary>
        /// Unregistered multiplication over any number of inputs.
        /// </summary>
        internal IPWFormulaInput CreateMultiplication(params IPWFormulaInput[] inputs)
        {
            var operation = CreateMultiplicationInternal(inputs);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Unregistered product with the constant placed first, wrapped as a numeric input, and the
        /// formula second.
        /// </summary>
        internal IPWFormulaInput CreateMultiplication(double input1, IPWFormulaInput input2)
        {
            var operation = CreateMultiplicationInternal(new FormulaNumericalInput(input1), input2);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// With exactly two inputs C# overload resolution picks this overload over the params one;
        /// both reach the same builder with the same input order.
        /// </summary>
        internal IPWFormulaInput CreateMultiplication(IPWFormulaInput input1, IPWFormulaInput input2)
        {
            var operation = CreateMultiplicationInternal(input1, input2);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a named multiplication over any number of inputs.
        /// </summary>
        internal IPWFormulaInput AddMultiplication(string name, string groupName, params IPWFormulaInput[] inputs)
        {
            var operation = CreateMultiplicationInternal(inputs);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a hardware filter with source, filter type and cutoff frequency in that
        /// positional order.
        /// </summary>
        internal IPWFormulaInput AddHWFilter(string name, string groupName, IPWFormulaInput source, IPWFormulaInput filterType, IPWFormulaInput cutoffFrequency)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.HardwareFilter, source, filterType, cutoffFrequency);

            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a cycle detector from eight inputs; their order, from the filtered signal
        /// through dynamic hysteresis, is the positional order the factory receives.
        /// </summary>
        internal IPWFormulaInput AddCycleDetector(string name, string groupName, IPWFormulaInput filteredInput,
                     IPWFormulaInput cycles, IPWFormulaInput level, IPWFormulaInput hysteresis,
                     IPWFormulaInput holdOff, IPWFormulaInput cycleDirection, IPWFormulaInput timeout, IPWFormulaInput dynamicHysteresis)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.CycleDetector, filteredInput,
                            cycles, level, hysteresis, holdOff,
                            cycleDirection, timeout, dynamicHysteresis);

            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Numeric overload of the cycle detector: every setting is wrapped in a
        /// FormulaNumericalInput, keeping the same positional order as the input overload.
        /// </summary>
        internal IPWFormulaInput AddCycleDetector(string name, string groupName, IPWFormulaInput filteredInput,
                             double cycles, double level, double hysteresis,
                             double holdOff, double cycleDirection, double timeout, bool dynamicHysteresis)
        {
            // The flag is passed as a number: true becomes 1 and false stays 0.
            int dynamicHyst = 0;
            if (dynamicHysteresis)
                dynamicHyst = 1;

            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.CycleDetector, filteredInput,
                            new FormulaNumericalInput(cycles), new FormulaNumericalInput(level), new FormulaNumericalInput(hysteresis), new FormulaNumericalInput(holdOff),
                            new FormulaNumericalInput(cycleDirection), new FormulaNumericalInput(timeout), new FormulaNumericalInput(dynamicHyst));

            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }



        /// <summary>
        /// Wraps a numeric interval and delegates, so both overloads register the same kind of
        /// operation.
        /// </summary>
        internal IPWFormulaInput AddCycleInterval(string name, string groupName, double interval, IPWFormulaInput reference)
        {
            return AddCycleInterval(name, groupName, new FormulaNumericalInput(interval), reference);
        }

        /// <summary>
        /// Registers a cycle interval with the interval first and the reference second.
        /// </summary>
        internal IPWFormulaInput AddCycleInterval(string name, string groupName, IPWFormulaInput interval, IPWFormulaInput reference)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.CycleInterval, interval, reference);

            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a cycle event; only the hold-off is a plain number, wrapped as a numeric input
        /// in third position, while cycles, direction and timeout stay caller-supplied inputs.
        /// </summary>
        internal IPWFormulaInput AddCycleEvent(string name, string groupName, IPWFormulaInput source, IPWFormulaInput cycles,
                     double holdOff, IPWFormulaInput cycleDirection, IPWFormulaInput timeout)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.CycleEvent, source, cycles,
                            new FormulaNumericalInput(holdOff),
                            cycleDirection, timeout);

            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a named frequency derived from a cycle source such as a cycle detector.
        /// </summary>
        internal IPWFormulaInput AddCycleFrequency(string name, string groupName, IPWFormulaInput cycleSource)
        {
            var operation = CreateCycleFrequencyInternal(cycleSource);

            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Unregistered frequency of a cycle source.
        /// </summary>
        internal IPWFormulaInput CreateCycleFrequency(IPWFormulaInput cycleSource)
        {
            var operation = CreateCycleFrequencyInternal(cycleSource);
            return operation as IPWFormulaInput;
        }


        /// <summary>
        /// Shared builder for both cycle frequency methods.
        /// </summary>
        private IPWFormulaOperation CreateCycleFrequencyInternal(IPWFormulaInput cycleSource)
        {
            return _factory.CreateOperation(PWFormulas.CycleFrequency, cycleSource);
        }

        /// <summary>
        /// Registers a cosine of one input; it has no Create counterpart.
        /// </summary>
        internal IPWFormulaInput AddCosine(string name, string groupName, IPWFormulaInput input)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.Cosine, input);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a space vector transformation of three phase inputs; the component index is
        /// passed as a numeric fourth input.
        /// </summary>
        internal IPWFormulaInput AddSpaceVectorTransformation(string name, string groupName, IPWFormulaInput i_1,
                                                    IPWFormulaInput i_2, IPWFormulaInput i_3, int component)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.SpaceVectorTransformation, i_1, i_2, i_3, new FormulaNumericalInput(component));
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a DQ0 transformation of three phase inputs against a reference angle;
        /// component, transformation and orientation rule follow as numeric inputs in that order.
        /// </summary>
        internal IPWFormulaInput AddDQ0Transformation(string name, string groupName, IPWFormulaInput i_1, IPWFormulaInput i_2,
                            IPWFormulaInput i_3, IPWFormulaInput refAngle, int component, int transformation, int orientationRule)
        {
            IPWFormulaOperation operation = _factory.CreateOperation(PWFormulas.DQ0Transformation, i_1, i_2, i_3,
                                                                     refAngle,
                                                                     new FormulaNumericalInput(component),
                                                                     new FormulaNumericalInput(transformation),
                                                                     new FormulaNumericalInput(orientationRule));
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Unregistered conversion of an angle input from radians to degrees.
        /// </summary>
        internal IPWFormulaInput CreateRadiansToDegrees(IPWFormulaInput input)
        {
            var res = CreateRadiansToDegreesInternal(input);
            return res as IPWFormulaInput;
        }

        private IPWFormulaOperation CreateRadiansToDegreesInternal(IPWFormulaInput input)
        {
            return _factory.CreateOperation(PWFormulas.RadiansToDegrees, input);
        }

        /// <summary>
        /// Registered, named radians-to-degrees conversion.
        /// </summary>
        internal IPWFormulaInput AddRadiansToDegrees(string name, string groupName, IPWFormulaInput input)
        {
            var operation = CreateRadiansToDegreesInternal(input);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Unregistered conversion of an angle input from degrees to radians.
        /// </summary>
        internal IPWFormulaInput CreateDegreesToRadians(IPWFormulaInput input)
        {
            var res = CreateDegreesToRadiansInternal(input);
            return res as IPWFormulaInput;
        }

        private IPWFormulaOperation CreateDegreesToRadiansInternal(IPWFormulaInput input)
        {
            return _factory.CreateOperation(PWFormulas.DegreesToRadians, input);
        }

        /// <summary>
        /// Registered, named degrees-to-radians conversion.
        /// </summary>
        internal IPWFormulaInput AddDegreesToRadians(string name, string groupName, IPWFormulaInput input)
        {
            var operation = CreateDegreesToRadiansInternal(input);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Shared builder for negation of a single input.
        /// </summary>
        private IPWFormulaOperation CreateUnaryMinusInternal(IPWFormulaInput input)
        {
            return _factory.CreateOperation(PWFormulas.UnaryMinus, input);
        }

        /// <summary>
        /// Unregistered negation, for nesting in another operation.
        /// </summary>
        internal IPWFormulaInput CreateUnaryMinus(IPWFormulaInput input)
        {
            var res = CreateUnaryMinusInternal(input);
            return res as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a named negation.
        /// </summary>
        internal IPWFormulaInput AddUnaryMinus(string name, string groupName, IPWFormulaInput input)
        {
            var operation = CreateUnaryMinusInternal(input);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Shared builder for an efficiency mode operation over input and output power.
        /// </summary>
        private IPWFormulaOperation CreateEfficiencyModeInternal(IPWFormulaInput powerIn, IPWFormulaInput powerOut)
        {
            return _factory.CreateOperation(PWFormulas.EfficiencyMode, powerIn, powerOut);
        }

        /// <summary>
        /// Unregistered efficiency mode, which can be passed as the efficiencyMode input of
        /// CreateEfficiencyValue or CreatePowerLoss.
        /// </summary>
        internal IPWFormulaInput CreateEfficiencyMode(IPWFormulaInput powerIn, IPWFormulaInput powerOut)
        {
            var res = CreateEfficiencyModeInternal(powerIn, powerOut);
            return res as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a named efficiency mode over input and output power.
        /// </summary>
        internal IPWFormulaInput AddEfficiencyMode(string name, string groupName, IPWFormulaInput powerIn, IPWFormulaInput powerOut)
        {
            var operation = CreateEfficiencyModeInternal(powerIn, powerOut);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Shared builder for an efficiency value; power in, power out and the mode input are
        /// passed in that order.
        /// </summary>
        private IPWFormulaOperation CreateEfficiencyValueInternal(IPWFormulaInput powerIn, IPWFormulaInput powerOut, IPWFormulaInput efficiencyMode)
        {
            return _factory.CreateOperation(PWFormulas.Efficiency, powerIn, powerOut, efficiencyMode);
        }

        /// <summary>
        /// Unregistered efficiency value from power in, power out and an efficiency mode input.
        /// </summary>
        internal IPWFormulaInput CreateEfficiencyValue(IPWFormulaInput powerIn, IPWFormulaInput powerOut, IPWFormulaInput efficiencyMode)
        {
            var res = CreateEfficiencyValueInternal(powerIn, powerOut, efficiencyMode);
            return res as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a named efficiency value.
        /// </summary>
        internal IPWFormulaInput AddEfficiencyValue(string name, string groupName, IPWFormulaInput powerIn, IPWFormulaInput powerOut, IPWFormulaInput efficiencyMode)
        {
            var operation = CreateEfficiencyValueInternal(powerIn, powerOut, efficiencyMode);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Shared builder for a power loss operation, taking the same three inputs in the same
        /// order as the efficiency value.
        /// </summary>
        private IPWFormulaOperation CreatePowerLossInternal(IPWFormulaInput powerIn, IPWFormulaInput powerOut, IPWFormulaInput efficiencyMode)
        {
            return _factory.CreateOperation(PWFormulas.PowerLoss, powerIn, powerOut, efficiencyMode);
        }

        /// <summary>
        /// Unregistered power loss.
        /// </summary>
        internal IPWFormulaInput CreatePowerLoss(IPWFormulaInput powerIn, IPWFormulaInput powerOut, IPWFormulaInput efficiencyMode)
        {
            var res = CreatePowerLossInternal(powerIn, powerOut, efficiencyMode);
            return res as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a named power loss.
        /// </summary>
        internal IPWFormulaInput AddPowerLoss(string name, string groupName, IPWFormulaInput powerIn, IPWFormulaInput powerOut, IPWFormulaInput efficiencyMode)
        {
            var operation = CreatePowerLossInternal(powerIn, powerOut, efficiencyMode);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers an IF whose true branch is a numeric constant and whose false branch is an
        /// existing input.
        /// </summary>
        internal IPWFormulaInput AddIF(string name, string groupName, IPWFormulaInput input, double trueValue, IPWFormulaInput falseValue)
        {
            var operation = CreateIFInternal(input, new FormulaNumericalInput(trueValue), falseValue);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers an IF whose branches are both numeric constants.
        /// </summary>
        internal IPWFormulaInput AddIF(string name, string groupName, IPWFormulaInput input, double trueValue, double falseValue)
        {
            var operation = CreateIFInternal(input, new FormulaNumericalInput(trueValue), new FormulaNumericalInput(falseValue));
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Registers an IF whose true branch is a string constant wrapped in FormulaStringInput.
        /// </summary>
        internal IPWFormulaInput AddIF(string name, string groupName, IPWFormulaInput input, string trueValue, IPWFormulaInput falseValue)
        {
            var operation = CreateIFInternal(input, new FormulaStringInput(trueValue), falseValue);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);

            return operation as IPWFormulaInput;
        }


        /// <summary>
        /// This only creates the IF operation. The caller has to register it in
        /// the operation list.
        /// </summary>
        internal IPWFormulaOperation CreateIFInternal(IPWFormulaInput input, IPWFormulaInput trueValue, IPWFormulaInput falseValue)
        {
            return _factory.CreateOperation(PWFormulas.IF, input, trueValue, falseValue);
        }



        #region IDisposable Support
        /// <summary>
        /// Runs once; the disposing branch drops the factory and empties and releases the list,
        /// after which Operations returns null and the Add methods can no longer append.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls find the flag set and do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    _factory = null;
                    // The list is emptied before the reference is dropped, so a caller still
                    // holding the read-only view from Operations sees it empty.
                    _alloperations.Clear();
                    _alloperations = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Implemented explicitly, so it is reached only through an IDisposable reference or a
        /// using statement.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion


        /// <summary>
        /// Sets units, storage flag, colour and scaling factor on an operation; anything that is
        /// not an IPWFormulaOperation, including null, is ignored. The scaling factor defaults to
        /// 1.0 when omitted.
        /// </summary>
        internal static void SetOperationProperties(object operation, string units, bool storageEnabled, Color color, double scalingFactor = 1.0)
        {
            // The local variable carries the interface's name; it holds the cast result, null when
            // the object is not an operation.
            var IPWFormulaOperation = operation as IPWFormulaOperation;
            if (IPWFormulaOperation == null)
                return;
            IPWFormulaOperation.Units = units;
            IPWFormulaOperation.StorageEnabled = storageEnabled;
            IPWFormulaOperation.Color = color;
            IPWFormulaOperation.ScalingFactor = scalingFactor;
        }

        /// <summary>
        /// Copies units, storage flag, colour and scaling factor from one operation to another; if
        /// either object is not an operation nothing is copied.
        /// </summary>
        internal static void CopyOperationProperties(object operation, object copyFromOperation)
        {
            var IPWFormulaOperation = operation as IPWFormulaOperation;
            if (IPWFormulaOperation == null)
                return;

            var IPWFormulaCopyFromOperation = copyFromOperation as IPWFormulaOperation;
            if (IPWFormulaCopyFromOperation == null)
                return;

            IPWFormulaOperation.Units = IPWFormulaCopyFromOperation.Units;
            IPWFormulaOperation.StorageEnabled = IPWFormulaCopyFromOperation.StorageEnabled;
            IPWFormulaOperation.Color = IPWFormulaCopyFromOperation.Color;
            IPWFormulaOperation.ScalingFactor = IPWFormulaCopyFromOperation.ScalingFactor;
        }

        /// <summary>
        /// Same copy as the two-argument overload except that the storage flag comes from the
        /// argument instead of the source operation.
        /// </summary>
        internal static void CopyOperationProperties(object operation, object copyFromOperation, bool storageEnabled)
        {
            var IPWFormulaOperation = operation as IPWFormulaOperation;
            if (IPWFormulaOperation == null)
                return;

            var IPWFormulaCopyFromOperation = copyFromOperation as IPWFormulaOperation;
            if (IPWFormulaCopyFromOperation == null)
                return;

            IPWFormulaOperation.Units = IPWFormulaCopyFromOperation.Units;
            IPWFormulaOperation.StorageEnabled = storageEnabled;
            IPWFormulaOperation.Color = IPWFormulaCopyFromOperation.Color;
            IPWFormulaOperation.ScalingFactor = IPWFormulaCopyFromOperation.ScalingFactor;
        }

        /// <summary>
        /// Copies display properties pairwise by index. Lists of different lengths copy nothing at
        /// all, and a pair where either entry is not an operation is skipped while the loop
        /// continues.
        /// </summary>
        internal static void CopyOperationProperties(List<IPWFormulaInput> operations, List<IPWFormulaInput> copyFromOperations)
        {
            if (operations == null || copyFromOperations == null)
                return;

            // Pairing relies on equal counts; for example 3 targets and 2 sources return at once.
            if (operations.Count != copyFromOperations.Count)
                return;

            for (int i = 0; i < operations.Count; i++)
            {
                IPWFormulaOperation to = operations[i] as IPWFormulaOperation;
                if (to != null)
                {
                    IPWFormulaOperation from = copyFromOperations[i] as IPWFormulaOperation;

                    if (from != null)
                        CopyOperationProperties(to, from);
                }
            }
        }

        /// <summary>
        /// Pairwise copy like the overload above, but every target gets the given storage flag
        /// instead of its source's.
        /// </summary>
        internal static void CopyOperationProperties(List<IPWFormulaInput> operations, List<IPWFormulaInput> copyFromOperations, bool storageEnabled)
        {
            if (operations == null || copyFromOperations == null)
                return;

            if (operations.Count != copyFromOperations.Count)
                return;

            for (int i = 0; i < operations.Count; i++)
            {
                IPWFormulaOperation to = operations[i] as IPWFormulaOperation;
                if (to != null)
                {
                    IPWFormulaOperation from = copyFromOperations[i] as IPWFormulaOperation;

                    if (from != null)
                        CopyOperationProperties(to, from, storageEnabled);
                }
            }
        }

        /// <summary>
        /// Hands each input's real-time expression to the FormulaSettingUnblocker instance; a null
        /// entry passes null instead of throwing, and a null list does nothing.
        /// </summary>
        internal static void UnblockStorage(List<IPWFormulaInput> formulaInputs)
        {
            if (formulaInputs != null)
            {
                foreach (var formula in formulaInputs)
                    FormulaSettingUnblocker.Instance.UnblockStorage(formula?.RealTimeExpression);
            }
        }

        /// <summary>
        /// Only acts when the averaging mode counts as RTFDB averaging. It re-exposes the source
        /// under the group's Average subgroup through a registered alias and appends that alias to
        /// the caller's list.
        /// </summary>
        internal void AddLinkedMeanItem(object sourceItem, ref List<IPWFormulaInput> resultList, string groupName)
        {
            if (!Preferences.Instance.AveragerSettings.Mode.IsRTFDBAveraging())
                return;

            var formula = sourceItem as IPWFormulaInput;
            var operation = sourceItem as IPWFormulaOperation;
            // The source must be both an input and an operation, because the operation side
            // supplies the name and the input side is the alias value.
            if (formula == null || operation == null) return;

            var nameavg = operation.Name;
            // A name beginning with the group is moved under the Average subgroup, e.g. group "G"
            // and name "G.X" give "G.Average.X"; any other name is kept as is.
            if (nameavg.StartsWith(groupName))
                nameavg = groupName + ".Average" + operation.Name.Substring(groupName.Length);

            var alias = AddAlias(nameavg ?? "", groupName + ".Average", formula);
            resultList.Add(alias);
        }

        /// <summary>
        /// Adds one mean per source item to the caller's list when the averaging mode counts as
        /// RTFDB averaging; a null source list does nothing.
        /// </summary>
        internal void AddAverageMeanItems(List<IPWFormulaInput> sourceList, ref List<IPWFormulaInput> resultList, string groupName,
                                 IPWFormulaInput timeInput, IPWFormulaInput samplesInput)
        {
            if (!Preferences.Instance.AveragerSettings.Mode.IsRTFDBAveraging())
                return;

            if (sourceList == null)
                return;

            foreach (var item in sourceList)
            {
                AddAverageMeanItem(item, ref resultList, groupName, timeInput, samplesInput);
            }
        }

        /// <summary>
        /// Checks the averaging mode again, then appends whatever AddAverageMean returns to the
        /// list as returned.
        /// </summary>
        private void AddAverageMeanItem
            (object sourceItem, ref List<IPWFormulaInput> resultList, string groupName, IPWFormulaInput timeInput, IPWFormulaInput samplesInput)
        {

            if (!Preferences.Instance.AveragerSettings.Mode.IsRTFDBAveraging())
                return;

            var averageMeanItem = AddAverageMean(sourceItem, groupName, timeInput, samplesInput);
            resultList.Add(averageMeanItem);
        }

        /// <summary>
        /// Picks the statistic from the global averaging mode: time averaging builds a timed mean
        /// with the "_avg" suffix, samples averaging builds a sample-count mean, and the remaining
        /// modes return null without registering anything.
        /// </summary>
        internal IPWFormulaInput AddAverageMean(object sourceItem, string groupName,
                                          IPWFormulaInput timeInput, IPWFormulaInput samplesInput)
        {
            switch (Preferences.Instance.AveragerSettings.Mode)
            {
                case PWAveragingMode.NoAveraging:
                case PWAveragingMode.BatchAveraging:
                case PWAveragingMode.AverageOfAverages:
                    return null;
                case PWAveragingMode.TimeAveraging:
                    return AddTimedMean(sourceItem, groupName, "Average", timeInput, "_avg");
                case PWAveragingMode.SamplesAveraging:
                    return AddNumSamplesMean(sourceItem, groupName, "Average", samplesInput, "_avg");
                default:
                    return null;
            }
        }

        /// <summary>
        /// Derives the name and group, then calls the registered timed mean overload; because the
        /// first argument is a string there, overload resolution picks the public form, not this
        /// one.
        /// </summary>
        private IPWFormulaInput AddTimedMean(object sourceItem, string groupName, string prefix, IPWFormulaInput timeInput,
                                                                                    string namePostfix)
        {
            var formula = sourceItem as IPWFormulaInput;
            var operation = sourceItem as IPWFormulaOperation;
            if (formula == null || operation == null) return null;

            var nameavg = operation.Name;
            // With group "G", prefix "Average", name "G.X" and suffix "_avg" the new name is
            // "G.Average.X_avg" in group "G.Average"; a name not starting with the group is used
            // unchanged without the suffix.
            if (nameavg.StartsWith(groupName))
                nameavg = groupName + "." + prefix + operation.Name.Substring(groupName.Length) + namePostfix;

            return AddTimedMean(nameavg ?? "", groupName + "." + prefix, formula, timeInput);
        }

        /// <summary>
        /// Same naming as the timed mean overload above, then registers a sample-count mean marked
        /// Invalid.
        /// </summary>
        private IPWFormulaInput AddNumSamplesMean(object sourceItem, string groupName, string prefix,
                                            IPWFormulaInput samplesInput, string namePostfix)
        {
            var formula = sourceItem as IPWFormulaInput;
            var operation = sourceItem as IPWFormulaOperation;
            if (formula == null || operation == null) return null;

            var nameavg = operation.Name;
            if (nameavg.StartsWith(groupName))
                nameavg = groupName + "." + prefix + operation.Name.Substring(groupName.Length) + namePostfix;

            return AddNumSamplesMean(nameavg ?? "", groupName + "." + prefix, formula, samplesInput);
        }

        /// <summary>
        /// Adds one standard deviation per source item when the averaging mode counts as RTFDB
        /// averaging; a null source list does nothing.
        /// </summary>
        internal void AddAverageStdDevItems(List<IPWFormulaInput> sourceList, ref List<IPWFormulaInput> resultList, string groupName,
                    IPWFormulaInput timeInput, IPWFormulaInput samplesInput, IPWFormulaInput besselCompensationInput)
        {
            if (!Preferences.Instance.AveragerSettings.Mode.IsRTFDBAveraging())
                return;

            if (sourceList == null)
                return;

            foreach (var item in sourceList)
            {
                AddAverageStdDevItem(item, ref resultList, groupName, timeInput, samplesInput, besselCompensationInput);
            }
        }

        /// <summary>
        /// Checks the averaging mode again and appends whatever AddAverageStdDev returns.
        /// </summary>
        private void AddAverageStdDevItem
            (object sourceItem, ref List<IPWFormulaInput> resultList, string groupName, IPWFormulaInput timeInput,
                IPWFormulaInput samplesInput, IPWFormulaInput besselCompensationInput)
        {
            if (!Preferences.Instance.AveragerSettings.Mode.IsRTFDBAveraging())
                return;

            var averageStdDevItem = AddAverageStdDev(sourceItem, groupName, timeInput, samplesInput, besselCompensationInput);
            resultList.Add(averageStdDevItem);
        }

        /// <summary>
        /// Same mode choice as AddAverageMean, but builds timed or sample-count standard deviations
        /// that also take the bessel compensation input.
        /// </summary>
        internal IPWFormulaInput AddAverageStdDev(object sourceItem, string groupName,
                                        IPWFormulaInput timeInput, IPWFormulaInput samplesInput, IPWFormulaInput besselCompensationInput)
        {
            switch (Preferences.Instance.AveragerSettings.Mode)
            {
                case PWAveragingMode.NoAveraging:
                case PWAveragingMode.BatchAveraging:
                case PWAveragingMode.AverageOfAverages:
                    return null;
                case PWAveragingMode.TimeAveraging:
                    return AddTimedStdDev(sourceItem, groupName, "Average", timeInput, besselCompensationInput);
                case PWAveragingMode.SamplesAveraging:
                    return AddNumSamplesStdDev(sourceItem, groupName, "Average", samplesInput, besselCompensationInput);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Names the result like the mean helpers but with the fixed suffix "_stddev", e.g. "G.X"
        /// becomes "G.Average.X_stddev", then registers a timed standard deviation.
        /// </summary>
        private IPWFormulaInput AddTimedStdDev
            (object sourceItem, string groupName, string prefix, IPWFormulaInput timeInput, IPWFormulaInput besselCompensationInput)
        {
            var formula = sourceItem as IPWFormulaInput;
            var operation = sourceItem as IPWFormulaOperation;
            if (formula == null || operation == null) return null;

            var nameavg = operation.Name;
            if (nameavg.StartsWith(groupName))
                nameavg = groupName + "." + prefix + operation.Name.Substring(groupName.Length) + "_stddev";

            return AddTimedStdDev(nameavg ?? "", groupName + "." + prefix, formula, timeInput, besselCompensationInput);
        }

        /// <summary>
        /// Same naming with "_stddev", then registers a sample-count standard deviation marked
        /// Invalid.
        /// </summary>
        private IPWFormulaInput AddNumSamplesStdDev
            (object sourceItem, string groupName, string prefix, IPWFormulaInput samplesInput, IPWFormulaInput besselCompensationInput)
        {
            var formula = sourceItem as IPWFormulaInput;
            var operation = sourceItem as IPWFormulaOperation;
            if (formula == null || operation == null) return null;

            var nameavg = operation.Name;
            if (nameavg.StartsWith(groupName))
                nameavg = groupName + "." + prefix + operation.Name.Substring(groupName.Length) + "_stddev";

            return AddNumSamplesStdDev(nameavg ?? "", groupName + "." + prefix, formula, samplesInput, besselCompensationInput);
        }

        /// <summary>
        /// Adds one fluctuation mean per source item when the fluctuation mode reports fluctuation
        /// enabled; a null source list does nothing.
        /// </summary>
        internal void AddFluctuationMeanItems(List<IPWFormulaInput> sourceList, ref List<IPWFormulaInput> resultList, string groupName,
                                         IPWFormulaInput timeInput, IPWFormulaInput samplesInput)
        {
            if (!Preferences.Instance.FluctuationSettings.Mode.IsFluctuationEnabled())
                return;

            if (sourceList == null)
                return;

            foreach (var item in sourceList)
            {
                AddFluctuationMeanItem(item, ref resultList, groupName, timeInput, samplesInput);
            }
        }

        /// <summary>
        /// Checks the fluctuation mode again and appends whatever AddFluctuationMean returns.
        /// </summary>
        private void AddFluctuationMeanItem
            (object sourceItem, ref List<IPWFormulaInput> resultList, string groupName, IPWFormulaInput timeInput, IPWFormulaInput samplesInput)
        {
            if (!Preferences.Instance.FluctuationSettings.Mode.IsFluctuationEnabled())
                return;

            var fluctuationMeanItem = AddFluctuationMean(sourceItem, groupName, timeInput, samplesInput);
            resultList.Add(fluctuationMeanItem);
        }

        /// <summary>
        /// Uses the fluctuation mode instead of the averaging mode and names results under a
        /// "Fluctuation" subgroup with the "_fluct" suffix, e.g. "G.X" becomes
        /// "G.Fluctuation.X_fluct"; NoFluctuation and unknown modes return null.
        /// </summary>
        internal IPWFormulaInput AddFluctuationMean(object sourceItem, string groupName, IPWFormulaInput timeInput, IPWFormulaInput samplesInput)
        {
            switch (Preferences.Instance.FluctuationSettings.Mode)
            {
                case PWFluctuationMode.NoFluctuation:
                    return null;
                case PWFluctuationMode.Time:
                    return AddTimedMean(sourceItem, groupName, "Fluctuation", timeInput, "_fluct");
                case PWFluctuationMode.Samples:
                    return AddNumSamplesMean(sourceItem, groupName, "Fluctuation", samplesInput, "_fluct");
                default:
                    return null;
            }
        }

        /// <summary>
        /// Adds one fluctuation standard deviation per source item when fluctuation is enabled; a
        /// null source list does nothing.
        /// </summary>
        internal void AddFluctuationStdDevItems(List<IPWFormulaInput> sourceList, ref List<IPWFormulaInput> resultList, string groupName,
                          IPWFormulaInput timeInput, IPWFormulaInput samplesInput, IPWFormulaInput besselCompensationInput)
        {
            if (!Preferences.Instance.FluctuationSettings.Mode.IsFluctuationEnabled())
                return;

            if (sourceList == null)
                return;

            foreach (var item in sourceList)
            {
                AddFluctuationStdDevItem(item, ref resultList, groupName, timeInput, samplesInput, besselCompensationInput);
            }
        }

        /// <summary>
        /// Checks the fluctuation mode again and appends whatever AddFluctuationStdDev returns.
        /// </summary>
        private void AddFluctuationStdDevItem
            (object sourceItem, ref List<IPWFormulaInput> resultList, string groupName, IPWFormulaInput timeInput,
                IPWFormulaInput samplesInput, IPWFormulaInput besselCompensationInput)
        {
            if (!Preferences.Instance.FluctuationSettings.Mode.IsFluctuationEnabled())
                return;

            var fluctuationStdDevItem = AddFluctuationStdDev(sourceItem, groupName, timeInput, samplesInput, besselCompensationInput);
            resultList.Add(fluctuationStdDevItem);
        }

        /// <summary>
        /// Builds a timed or sample-count standard deviation under the "Fluctuation" subgroup with
        /// the "_stddev" suffix, or returns null when fluctuation is off or the mode is unknown.
        /// </summary>
        internal IPWFormulaInput AddFluctuationStdDev(object sourceItem, string groupName,
                                        IPWFormulaInput timeInput, IPWFormulaInput samplesInput, IPWFormulaInput besselCompensationInput)
        {
            switch (Preferences.Instance.FluctuationSettings.Mode)
            {
                case PWFluctuationMode.NoFluctuation:
                    return null;
                case PWFluctuationMode.Time:
                    return AddTimedStdDev(sourceItem, groupName, "Fluctuation", timeInput, besselCompensationInput);
                case PWFluctuationMode.Samples:
                    return AddNumSamplesStdDev(sourceItem, groupName, "Fluctuation", samplesInput, besselCompensationInput);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unregistered AsyncConvert operation over one input.
        /// </summary>
        internal IPWFormulaInput CreateAsyncBool(IPWFormulaInput input)
        {
            var res = CreateAsyncBoolInternal(input);
            return res as IPWFormulaInput;
        }

        private IPWFormulaOperation CreateAsyncBoolInternal(IPWFormulaInput input)
        {
            return _factory.CreateOperation(PWFormulas.AsyncConvert, input);
        }

        /// <summary>
        /// Registers a named AsyncConvert operation over one input.
        /// </summary>
        internal IPWFormulaInput AddAsyncBool(string name, string groupName, IPWFormulaInput input)
        {
            var operation = CreateAsyncBoolInternal(input);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Shared builder for the start/stop trigger that reacts to a boolean change; inputs are
        /// forwarded in the order given.
        /// </summary>
        private IPWFormulaOperation CreateStartStopTriggerOnBooleanChangeInternal(params IPWFormulaInput[] inputs)
        {
            return _factory.CreateOperation(PWFormulas.StartStopTriggerOnBooleanChange, inputs);
        }

        /// <summary>
        /// Unregistered start/stop trigger over the given inputs.
        /// </summary>
        internal IPWFormulaInput CreateStartStopTriggerOnBooleanChange(params IPWFormulaInput[] inputs)
        {
            var res = CreateStartStopTriggerOnBooleanChangeInternal(inputs);
            return res as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a named start/stop trigger over the given inputs.
        /// </summary>
        internal IPWFormulaInput AddStartStopTriggerOnBooleanChange(string name, string groupName, params IPWFormulaInput[] inputs)
        {
            var operation = CreateStartStopTriggerOnBooleanChangeInternal(inputs);
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }

        /// <summary>
        /// Shared builder for a scalar taken from a fieldbus or a default value; inputs are
        /// forwarded in order.
        /// </summary>
        private IPWFormulaOperation CreateSetScalarFromFieldbusInternal(params IPWFormulaInput[] inputs)
        {
            return _factory.CreateOperation(PWFormulas.SetScalarFromFieldbusOrDefault, inputs);
        }

        /// <summary>
        /// Unregistered fieldbus scalar over inputs in the order given.
        /// </summary>
        internal IPWFormulaInput CreateSetScalarFromFieldbus(params IPWFormulaInput[] inputs)
        {
            var res = CreateSetScalarFromFieldbusInternal (inputs);
            return res as IPWFormulaInput;
        }

        /// <summary>
        /// Registers a named fieldbus scalar, passing the fieldbus index first and the default
        /// value second.
        /// </summary>
        internal IPWFormulaInput AddSetScalarFromFieldbus(string name, string groupName, IPWFormulaInput fieldBusIndex, IPWFormulaInput defaultValue)
        {
            var operation = CreateSetScalarFromFieldbusInternal(fieldBusIndex, defaultValue);            
            operation.Name = name;
            operation.GroupName = groupName;
            _alloperations.Add(operation);
            return operation as IPWFormulaInput;
        }
    }
}
