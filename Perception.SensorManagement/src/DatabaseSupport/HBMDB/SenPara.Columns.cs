/*
 * Maps one row of the SenPara entity set onto an Entity Framework EntityObject, with one backing
 * field and one mapped property per column, plus a static factory that fills only the key. Every
 * setter runs the same sequence: it reports the change as starting, passes the value through
 * StructuralObject.SetValidValue, then reports it as done, so the change tracker sees every write.
 * TID is the only key column and the only non-nullable one; every other column is nullable, and
 * null means no value is stored. The partial half of the class in SenPara.cs reads these columns
 * to build a runtime ISensor, and it writes GenericType and SensorType back from one.
 */
namespace Perception.SensorManagement.DatabaseSupport.HBMDB
{
  using System;
  using System.Data.Entity.Core.Objects.DataClasses;
  using System.Runtime.Serialization;
    [EdmEntityTypeAttribute(NamespaceName="SELDAVIKSensorDB_PerceptionModel", Name="SenPara")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class SenPara : EntityObject
    {
        /// <summary>
        /// Builds a detached entity with only the key set; every other column stays null until
        /// assigned. TID goes through its own setter here, so a null tID meets the non-nullable
        /// check in SetValidValue. The entity is not tracked by any context until it is added to
        /// one.
        /// </summary>
        public static SenPara CreateSenPara(string tID)
        {
            SenPara senPara = new SenPara();
            senPara.TID = tID;
            return senPara;
        }

        /// <summary>
        /// Backing field for the sensor's display name; ToISensor reads it through the SensorName
        /// wrapper and passes it to SensorManager.CreateSensor as the name.
        /// </summary>
        private string _Description;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                // ReportPropertyChanging comes first so the tracker can record the original value
                // before the field is overwritten. Moving the assignment above it would lose that
                // original. The string must match the mapped property name exactly, or the wrong
                // column (or none) is flagged.
                ReportPropertyChanging("Description");
                // The true argument tells SetValidValue that null is allowed, matching
                // IsNullable=true on the attribute. Nullable columns therefore accept null without
                // error.
                _Description = StructuralObject.SetValidValue(value, true, "Description");
                ReportPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Category code that drives most decisions in SenPara.cs: IsGenericTypeSupported gates
        /// ToISensor on it, GetPercSensorType maps it to a PerceptionCommon.SensorType, GetWiring
        /// switches on it, and ParseSensorLinearizationInformation bails out when it equals
        /// CAN_SENS. A null value makes ToISensor return null.
        /// </summary>
        private Nullable<long> _GenericType;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> GenericType
        {
            get
            {
                return _GenericType;
            }
            set
            {
                this.ReportPropertyChanging("GenericType");
                // The overload for Nullable value types takes no nullability flag; a null long is
                // stored as is.
                this._GenericType = StructuralObject.SetValidValue(value, "GenericType");
                this.ReportPropertyChanged("GenericType");
            }
        }

        /// <summary>
        /// Backing field for the model designation; ToISensor copies it to ISensor.Model.
        /// </summary>
        private string _Type;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                this.ReportPropertyChanging("Type");
                _Type = StructuralObject.SetValidValue(value, true, "Type");
                this.ReportPropertyChanged("Type");
            }
        }

        /// <summary>
        /// Finer-grained code inside a GenericType, compared against SELDAVIKSensorTypes constants.
        /// It picks between runtime types that share one GenericType, for example IDS_DC4_20MA
        /// under CUR_SENS yields Current_Shunt, and IDS_IND_FREQ under FREQ_SENS yields
        /// CounterIndex_6pol. It also feeds GetBridgeType, GetTemperatureType and
        /// GetWiringFromSensorType.
        /// </summary>
        private Nullable<long> _SensorType;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> SensorType
        {
            get
            {
                return _SensorType;
            }
            set
            {
                this.ReportPropertyChanging("SensorType");
                _SensorType = StructuralObject.SetValidValue(value, "SensorType");
                this.ReportPropertyChanged("SensorType");
            }
        }

        /// <summary>
        /// Electrical unit text; ToISensor writes it as the ElectricalUnit setting, null included,
        /// because it makes no null check.
        /// </summary>
        private string _ElectrUnit;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ElectrUnit
        {
            get
            {
                return _ElectrUnit;
            }
            set
            {
                ReportPropertyChanging("ElectrUnit");
                _ElectrUnit = StructuralObject.SetValidValue(value, true, "ElectrUnit");
                ReportPropertyChanged("ElectrUnit");
            }
        }

        /// <summary>
        /// Engineering unit text. ToISensor writes it as the EngineeringUnit setting after
        /// SetSensorSpecificSettings runs, so this value is the one left on the sensor.
        /// </summary>
        private string _EngUnit;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string EngUnit
        {
            get
            {
                return _EngUnit;
            }
            set
            {
                this.ReportPropertyChanging("EngUnit");
                _EngUnit = StructuralObject.SetValidValue(value, true, "EngUnit");
                this.ReportPropertyChanged("EngUnit");
            }
        }

        /// <summary>
        /// Nullable double column; like most of the columns below it, it reaches the runtime sensor
        /// only through SetSensorSpecificSettings, which ToISensor calls with the whole entity.
        /// </summary>
        private Nullable<double> _GageFactor;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> GageFactor
        {
            get
            {
                return _GageFactor;
            }
            set
            {
                this.ReportPropertyChanging("GageFactor");
                this._GageFactor = StructuralObject.SetValidValue(value, "GageFactor");
                this.ReportPropertyChanged("GageFactor");
            }
        }

        private Nullable<double> _BridgeFactor;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> BridgeFactor
        {
            get
            {
                return _BridgeFactor;
            }
            set
            {
                this.ReportPropertyChanging("BridgeFactor");
                this._BridgeFactor = StructuralObject.SetValidValue(value, "BridgeFactor");
                this.ReportPropertyChanged("BridgeFactor");
            }
        }

        /// <summary>
        /// Holds a SELDAVIKSensorTypes code, compared against the IDS_nLeiter constants. GetWiring
        /// uses it to derive the wire count when Wiring is null, -1 or 0 for the generic type cases
        /// that consult it.
        /// </summary>
        private Nullable<long> _SADPara;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> SADPara
        {
            get
            {
                return _SADPara;
            }
            set
            {
                this.ReportPropertyChanging("SADPara");
                this._SADPara = StructuralObject.SetValidValue(value, "SADPara");
                this.ReportPropertyChanged("SADPara");
            }
        }

        private Nullable<double> _Excitation;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> Excitation
        {
            get
            {
                return _Excitation;
            }
            set
            {
                this.ReportPropertyChanging("Excitation");
                this._Excitation = StructuralObject.SetValidValue(value, "Excitation");
                this.ReportPropertyChanged("Excitation");
            }
        }

        /// <summary>
        /// Selects the linearization branch in ParseSensorLinearizationInformation: 0 and 1 use the
        /// P1X/P1Y/P2X/P2Y and Range columns, 2 parses ScaleData1, 4 parses ScaleData2, and 64
        /// parses ScaleData5. Any other value, or null, produces a fixed linear set {0, 0, 1, 20}.
        /// </summary>
        private Nullable<long> _ScaleType;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> ScaleType
        {
            get
            {
                return _ScaleType;
            }
            set
            {
                this.ReportPropertyChanging("ScaleType");
                this._ScaleType = StructuralObject.SetValidValue(value, "ScaleType");
                this.ReportPropertyChanged("ScaleType");
            }
        }

        /// <summary>
        /// First calibration point, X coordinate. With ScaleType 0 the four point columns become
        /// the array {P1X, P1Y, P2X, P2Y}, but only when all four are non-null. With ScaleType 1,
        /// P1X and P2X together with Range give the slope.
        /// </summary>
        private Nullable<double> _P1X;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> P1X
        {
            get
            {
                return _P1X;
            }
            set
            {
                this.ReportPropertyChanging("P1X");
                this._P1X = StructuralObject.SetValidValue(value, "P1X");
                this.ReportPropertyChanged("P1X");
            }
        }

        /// <summary>
        /// Y coordinate of the first point. It is only read for ScaleType 0; a null here leaves the
        /// linearization data array unassigned for that branch.
        /// </summary>
        private Nullable<double> _P1Y;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> P1Y
        {
            get
            {
                return _P1Y;
            }
            set
            {
                this.ReportPropertyChanging("P1Y");
                this._P1Y = StructuralObject.SetValidValue(value, "P1Y");
                this.ReportPropertyChanged("P1Y");
            }
        }

        /// <summary>
        /// Second point, X coordinate. With ScaleType 1 it must differ from P1X, because equal
        /// values would divide by zero, and the branch checks for that before computing the slope.
        /// </summary>
        private Nullable<double> _P2X;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> P2X
        {
            get
            {
                return _P2X;
            }
            set
            {
                this.ReportPropertyChanging("P2X");
                this._P2X = StructuralObject.SetValidValue(value, "P2X");
                this.ReportPropertyChanged("P2X");
            }
        }

        /// <summary>
        /// Y coordinate of the second point; fourth element of the ScaleType 0 array.
        /// </summary>
        private Nullable<double> _P2Y;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> P2Y
        {
            get
            {
                return _P2Y;
            }
            set
            {
                this.ReportPropertyChanging("P2Y");
                this._P2Y = StructuralObject.SetValidValue(value, "P2Y");
                this.ReportPropertyChanged("P2Y");
            }
        }

        /// <summary>
        /// Full-scale value. ToISensor uses it as MaximumRange, falling back to 0 when null, and
        /// mirrors it as the minimum when RangeMin is null. ScaleType 1 also divides it by (P2X -
        /// P1X) to get the slope.
        /// </summary>
        private Nullable<double> _Range;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> Range
        {
            get
            {
                return _Range;
            }
            set
            {
                this.ReportPropertyChanging("Range");
                this._Range = StructuralObject.SetValidValue(value, "Range");
                this.ReportPropertyChanged("Range");
            }
        }

        /// <summary>
        /// Characteristic table text used by ScaleType 2. Tokens are separated by '~', the first
        /// token is the count of values, and the rest are alternating X/Y numbers. Commas are
        /// replaced by dots before parsing, so a comma is read as a decimal separator and never as
        /// a delimiter.
        /// </summary>
        private string _ScaleData1;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ScaleData1
        {
            get
            {
                return _ScaleData1;
            }
            set
            {
                this.ReportPropertyChanging("ScaleData1");
                _ScaleData1 = StructuralObject.SetValidValue(value, true, "ScaleData1");
                this.ReportPropertyChanged("ScaleData1");
            }
        }

        /// <summary>
        /// Table text used by ScaleType 4: '~'-separated, the first token is the count, followed by
        /// that many plain values with no pairing. Commas are replaced by dots the same way as in
        /// ScaleData1.
        /// </summary>
        private string _ScaleData2;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ScaleData2
        {
            get
            {
                return _ScaleData2;
            }
            set
            {
                ReportPropertyChanging("ScaleData2");
                _ScaleData2 = StructuralObject.SetValidValue(value, true, "ScaleData2");
                ReportPropertyChanged("ScaleData2");
            }
        }

        /// <summary>
        /// Nullable string column with the standard setter pattern; no code shown here parses it
        /// directly.
        /// </summary>
        private string _ScaleData3;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ScaleData3
        {
            get
            {
                return _ScaleData3;
            }
            set
            {
                this.ReportPropertyChanging("ScaleData3");
                _ScaleData3 = StructuralObject.SetValidValue(value, true, "ScaleData3");
                this.ReportPropertyChanged("ScaleData3");
            }
        }

        private string _ScaleData4;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ScaleData4
        {
            get
            {
                return _ScaleData4;
            }
            set
            {
                ReportPropertyChanging("ScaleData4");
                _ScaleData4 = StructuralObject.SetValidValue(value, true, "ScaleData4");
                ReportPropertyChanged("ScaleData4");
            }
        }

        /// <summary>
        /// Two '~'-separated numbers used by ScaleType 64, parsed without the comma replacement
        /// that the other scale columns get. The second number is replaced by Probe_Factor for the
        /// probe and transformer sensor types.
        /// </summary>
        private string _ScaleData5;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ScaleData5
        {
            get
            {
                return _ScaleData5;
            }
            set
            {
                ReportPropertyChanging("ScaleData5");
                _ScaleData5 = StructuralObject.SetValidValue(value, true, "ScaleData5");
                ReportPropertyChanged("ScaleData5");
            }
        }

        /// <summary>
        /// Primary key, and the only column whose attribute sets EntityKeyProperty=true and
        /// IsNullable=false. ToISensor copies it to ISensor.ID, so it is also the runtime sensor's
        /// identity.
        /// </summary>
        private string _TID;

        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public string TID
        {
            get
            {
                return _TID;
            }
            set
            {
                // Entity Framework refuses to let a key property change on a tracked entity. The
                // equality guard lets re-assigning the same TID through without reaching the
                // change report.
                if (_TID != value)
                {
                    ReportPropertyChanging("TID");
                    // The false argument makes SetValidValue reject null, which Entity Framework
                    // signals with a ConstraintException. Assigning null to TID therefore throws
                    // instead of storing.
                    _TID = StructuralObject.SetValidValue(value, false, "TID");
                    ReportPropertyChanged("TID");
                }
            }
        }

        /// <summary>
        /// Serial number text, copied to ISensor.SerialNumber.
        /// </summary>
        private string _SNR;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string SNR
        {
            get
            {
                return _SNR;
            }
            set
            {
                ReportPropertyChanging("SNR");
                _SNR = StructuralObject.SetValidValue(value, true, "SNR");
                ReportPropertyChanged("SNR");
            }
        }

        /// <summary>
        /// Nullable long column with the standard setter pattern.
        /// </summary>
        private Nullable<long> _GroupIndex;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> GroupIndex
        {
            get
            {
                return _GroupIndex;
            }
            set
            {
                this.ReportPropertyChanging("GroupIndex");
                this._GroupIndex = StructuralObject.SetValidValue(value, "GroupIndex");
                this.ReportPropertyChanged("GroupIndex");
            }
        }

        /// <summary>
        /// Copied to ISensor.PositionIndex only when it has a value; with null, the sensor keeps
        /// whatever position index CreateSensor gave it.
        /// </summary>
        private Nullable<long> _PositionIndex;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> PositionIndex
        {
            get
            {
                return _PositionIndex;
            }
            set
            {
                this.ReportPropertyChanging("PositionIndex");
                _PositionIndex = StructuralObject.SetValidValue(value, "PositionIndex");
                this.ReportPropertyChanged("PositionIndex");
            }
        }

        /// <summary>
        /// Free-text note, copied to ISensor.Comment.
        /// </summary>
        private string _Comment;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Comment
        {
            get
            {
                return _Comment;
            }
            set
            {
                this.ReportPropertyChanging("Comment");
                this._Comment = StructuralObject.SetValidValue(value, true, "Comment");
                this.ReportPropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Storage location text, copied to ISensor.StorageLocation.
        /// </summary>
        private string _Store;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Store
        {
            get
            {
                return _Store;
            }
            set
            {
                this.ReportPropertyChanging("Store");
                _Store = StructuralObject.SetValidValue(value, true, "Store");
                this.ReportPropertyChanged("Store");
            }
        }

        /// <summary>
        /// Calibration date; ToISensor substitutes DateTime.MinValue when it is null, so the
        /// runtime sensor always gets a non-null date.
        /// </summary>
        private Nullable<global::System.DateTime> _CalDate;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> CalDate
        {
            get
            {
                return _CalDate;
            }
            set
            {
                this.ReportPropertyChanging("CalDate");
                this._CalDate = StructuralObject.SetValidValue(value, "CalDate");
                this.ReportPropertyChanged("CalDate");
            }
        }

        /// <summary>
        /// Calibration expiry, with the same DateTime.MinValue fallback for null as CalDate.
        /// </summary>
        private Nullable<global::System.DateTime> _CalExpiration;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> CalExpiration
        {
            get
            {
                return _CalExpiration;
            }
            set
            {
                this.ReportPropertyChanging("CalExpiration");
                this._CalExpiration = StructuralObject.SetValidValue(value, "CalExpiration");
                this.ReportPropertyChanged("CalExpiration");
            }
        }

        /// <summary>
        /// Copied to ISensor.Description, while the column named Description becomes the sensor
        /// name. The two names cross over between entity and sensor.
        /// </summary>
        private string _Descriptor;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Descriptor
        {
            get
            {
                return _Descriptor;
            }
            set
            {
                this.ReportPropertyChanging("Descriptor");
                _Descriptor = StructuralObject.SetValidValue(value, true, "Descriptor");
                this.ReportPropertyChanged("Descriptor");
            }
        }

        /// <summary>
        /// First of a run of CAN_ columns that share the nullable setter pattern. ToISensor does
        /// not read them by name but passes the whole entity to SetSensorSpecificSettings. A
        /// GenericType of CAN_SENS also makes ParseSensorLinearizationInformation return false, so
        /// no linearization is set for such sensors.
        /// </summary>
        private Nullable<long> _CAN_ID;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CAN_ID
        {
            get
            {
                return _CAN_ID;
            }
            set
            {
                this.ReportPropertyChanging("CAN_ID");
                _CAN_ID = StructuralObject.SetValidValue(value, "CAN_ID");
                this.ReportPropertyChanged("CAN_ID");
            }
        }

        private Nullable<long> _CAN_FrameFormat;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CAN_FrameFormat
        {
            get
            {
                return _CAN_FrameFormat;
            }
            set
            {
                this.ReportPropertyChanging("CAN_FrameFormat");
                _CAN_FrameFormat = StructuralObject.SetValidValue(value, "CAN_FrameFormat");
                this.ReportPropertyChanged("CAN_FrameFormat");
            }
        }

        private Nullable<long> _CAN_ByteOrder;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CAN_ByteOrder
        {
            get
            {
                return _CAN_ByteOrder;
            }
            set
            {
                this.ReportPropertyChanging("CAN_ByteOrder");
                _CAN_ByteOrder = StructuralObject.SetValidValue(value, "CAN_ByteOrder");
                this.ReportPropertyChanged("CAN_ByteOrder");
            }
        }

        private Nullable<long> _CAN_ByteCount;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CAN_ByteCount
        {
            get
            {
                return _CAN_ByteCount;
            }
            set
            {
                this.ReportPropertyChanging("CAN_ByteCount");
                _CAN_ByteCount = StructuralObject.SetValidValue(value, "CAN_ByteCount");
                this.ReportPropertyChanged("CAN_ByteCount");
            }
        }

        private Nullable<long> _CAN_RawValueFormat;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CAN_RawValueFormat
        {
            get
            {
                return _CAN_RawValueFormat;
            }
            set
            {
                this.ReportPropertyChanging("CAN_RawValueFormat");
                _CAN_RawValueFormat = StructuralObject.SetValidValue(value, "CAN_RawValueFormat");
                this.ReportPropertyChanged("CAN_RawValueFormat");
            }
        }

        private Nullable<long> _CAN_SigType;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CAN_SigType
        {
            get
            {
                return _CAN_SigType;
            }
            set
            {
                this.ReportPropertyChanging("CAN_SigType");
                _CAN_SigType = StructuralObject.SetValidValue(value, "CAN_SigType");
                this.ReportPropertyChanged("CAN_SigType");
            }
        }

        private Nullable<long> _CAN_StartBit;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CAN_StartBit
        {
            get
            {
                return _CAN_StartBit;
            }
            set
            {
                this.ReportPropertyChanging("CAN_StartBit");
                _CAN_StartBit = StructuralObject.SetValidValue(value, "CAN_StartBit");
                this.ReportPropertyChanged("CAN_StartBit");
            }
        }

        private Nullable<long> _CAN_BitCount;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CAN_BitCount
        {
            get
            {
                return _CAN_BitCount;
            }
            set
            {
                this.ReportPropertyChanging("CAN_BitCount");
                _CAN_BitCount = StructuralObject.SetValidValue(value, "CAN_BitCount");
                this.ReportPropertyChanged("CAN_BitCount");
            }
        }

        private Nullable<double> _CAN_ScaleFac;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> CAN_ScaleFac
        {
            get
            {
                return _CAN_ScaleFac;
            }
            set
            {
                this.ReportPropertyChanging("CAN_ScaleFac");
                _CAN_ScaleFac = StructuralObject.SetValidValue(value, "CAN_ScaleFac");
                this.ReportPropertyChanged("CAN_ScaleFac");
            }
        }

        private Nullable<double> _CAN_Offset;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> CAN_Offset
        {
            get
            {
                return _CAN_Offset;
            }
            set
            {
                this.ReportPropertyChanging("CAN_Offset");
                _CAN_Offset = StructuralObject.SetValidValue(value, "CAN_Offset");
                this.ReportPropertyChanged("CAN_Offset");
            }
        }

        private Nullable<double> _CAN_MinVal;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> CAN_MinVal
        {
            get
            {
                return _CAN_MinVal;
            }
            set
            {
                this.ReportPropertyChanging("CAN_MinVal");
                _CAN_MinVal = StructuralObject.SetValidValue(value, "CAN_MinVal");
                this.ReportPropertyChanged("CAN_MinVal");
            }
        }

        private Nullable<double> _CAN_MaxVal;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> CAN_MaxVal
        {
            get
            {
                return _CAN_MaxVal;
            }
            set
            {
                this.ReportPropertyChanging("CAN_MaxVal");
                _CAN_MaxVal = StructuralObject.SetValidValue(value, "CAN_MaxVal");
                this.ReportPropertyChanged("CAN_MaxVal");
            }
        }

        private string _CAN_Unit;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string CAN_Unit
        {
            get
            {
                return _CAN_Unit;
            }
            set
            {
                ReportPropertyChanging("CAN_Unit");
                _CAN_Unit = StructuralObject.SetValidValue(value, true, "CAN_Unit");
                ReportPropertyChanged("CAN_Unit");
            }
        }

        private Nullable<long> _CAN_ModeSig;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CAN_ModeSig
        {
            get
            {
                return _CAN_ModeSig;
            }
            set
            {
                ReportPropertyChanging("CAN_ModeSig");
                _CAN_ModeSig = StructuralObject.SetValidValue(value, "CAN_ModeSig");
                ReportPropertyChanged("CAN_ModeSig");
            }
        }

        private Nullable<long> _CAN_ModeByteOrder;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CAN_ModeByteOrder
        {
            get
            {
                return _CAN_ModeByteOrder;
            }
            set
            {
                ReportPropertyChanging("CAN_ModeByteOrder");
                _CAN_ModeByteOrder = StructuralObject.SetValidValue(value, "CAN_ModeByteOrder");
                ReportPropertyChanged("CAN_ModeByteOrder");
            }
        }

        private Nullable<long> _CAN_ModeMode;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CAN_ModeMode
        {
            get
            {
                return _CAN_ModeMode;
            }
            set
            {
                ReportPropertyChanging("CAN_ModeMode");
                _CAN_ModeMode = StructuralObject.SetValidValue(value, "CAN_ModeMode");
                ReportPropertyChanged("CAN_ModeMode");
            }
        }

        private Nullable<long> _CAN_ModeStartBit;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CAN_ModeStartBit
        {
            get
            {
                return _CAN_ModeStartBit;
            }
            set
            {
                ReportPropertyChanging("CAN_ModeStartBit");
                _CAN_ModeStartBit = StructuralObject.SetValidValue(value, "CAN_ModeStartBit");
                ReportPropertyChanged("CAN_ModeStartBit");
            }
        }

        private Nullable<long> _CAN_ModeBitCount;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CAN_ModeBitCount
        {
            get
            {
                return _CAN_ModeBitCount;
            }
            set
            {
                ReportPropertyChanging("CAN_ModeBitCount");
                _CAN_ModeBitCount = StructuralObject.SetValidValue(value, "CAN_ModeBitCount");
                ReportPropertyChanged("CAN_ModeBitCount");
            }
        }

        /// <summary>
        /// Nullable double with the standard setter; together with the SSI columns below, it is
        /// left for SetSensorSpecificSettings to interpret.
        /// </summary>
        private Nullable<double> _ExcitationFrequency;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> ExcitationFrequency
        {
            get
            {
                return _ExcitationFrequency;
            }
            set
            {
                ReportPropertyChanging("ExcitationFrequency");
                _ExcitationFrequency = StructuralObject.SetValidValue(value, "ExcitationFrequency");
                ReportPropertyChanged("ExcitationFrequency");
            }
        }

        private Nullable<long> _SSIClockFrequency;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> SSIClockFrequency
        {
            get
            {
                return _SSIClockFrequency;
            }
            set
            {
                ReportPropertyChanging("SSIClockFrequency");
                _SSIClockFrequency = StructuralObject.SetValidValue(value, "SSIClockFrequency");
                ReportPropertyChanged("SSIClockFrequency");
            }
        }

        private Nullable<long> _SSIResolution;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> SSIResolution
        {
            get
            {
                return _SSIResolution;
            }
            set
            {
                ReportPropertyChanging("SSIResolution");
                _SSIResolution = StructuralObject.SetValidValue(value, "SSIResolution");
                ReportPropertyChanged("SSIResolution");
            }
        }

        private Nullable<long> _SSICoding;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> SSICoding
        {
            get
            {
                return _SSICoding;
            }
            set
            {
                ReportPropertyChanging("SSICoding");
                _SSICoding = StructuralObject.SetValidValue(value, "SSICoding");
                ReportPropertyChanged("SSICoding");
            }
        }

        /// <summary>
        /// Nullable double column with the standard change-reporting setter.
        /// </summary>
        private Nullable<double> _Supply;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> Supply
        {
            get
            {
                return _Supply;
            }
            set
            {
                ReportPropertyChanging("Supply");
                _Supply = StructuralObject.SetValidValue(value, "Supply");
                ReportPropertyChanged("Supply");
            }
        }

        /// <summary>
        /// Stored as a whole number (long), unlike the double-typed factor and supply columns
        /// around it.
        /// </summary>
        private Nullable<long> _Resistance;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> Resistance
        {
            get
            {
                return _Resistance;
            }
            set
            {
                ReportPropertyChanging("Resistance");
                _Resistance = StructuralObject.SetValidValue(value, "Resistance");
                ReportPropertyChanged("Resistance");
            }
        }

        /// <summary>
        /// Explicit wire count. GetWiring uses it directly when it is neither null, -1 nor 0;
        /// otherwise it derives a count from SensorType, bridge type or SADPara, depending on the
        /// generic type.
        /// </summary>
        private Nullable<long> _Wiring;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> Wiring
        {
            get
            {
                return _Wiring;
            }
            set
            {
                ReportPropertyChanging("Wiring");
                _Wiring = StructuralObject.SetValidValue(value, "Wiring");
                ReportPropertyChanged("Wiring");
            }
        }

        /// <summary>
        /// Manufacturer text, copied to ISensor.Manufacturer.
        /// </summary>
        private string _Manufacturer;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Manufacturer
        {
            get
            {
                return _Manufacturer;
            }
            set
            {
                ReportPropertyChanging("Manufacturer");
                _Manufacturer = StructuralObject.SetValidValue(value, true, "Manufacturer");
                ReportPropertyChanged("Manufacturer");
            }
        }

        private Nullable<double> _CAN_MaxRepTime;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> CAN_MaxRepTime
        {
            get
            {
                return _CAN_MaxRepTime;
            }
            set
            {
                ReportPropertyChanging("CAN_MaxRepTime");
                _CAN_MaxRepTime = StructuralObject.SetValidValue(value, "CAN_MaxRepTime");
                ReportPropertyChanged("CAN_MaxRepTime");
            }
        }

        private Nullable<double> _ActiveSupplyVoltage;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> ActiveSupplyVoltage
        {
            get
            {
                return _ActiveSupplyVoltage;
            }
            set
            {
                ReportPropertyChanging("ActiveSupplyVoltage");
                _ActiveSupplyVoltage = StructuralObject.SetValidValue(value, "ActiveSupplyVoltage");
                ReportPropertyChanged("ActiveSupplyVoltage");
            }
        }

        private Nullable<long> _CounterIndexEnabled;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CounterIndexEnabled
        {
            get
            {
                return _CounterIndexEnabled;
            }
            set
            {
                ReportPropertyChanging("CounterIndexEnabled");
                _CounterIndexEnabled = StructuralObject.SetValidValue(value, "CounterIndexEnabled");
                ReportPropertyChanged("CounterIndexEnabled");
            }
        }

        private Nullable<long> _CounterIndexDivisor;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CounterIndexDivisor
        {
            get
            {
                return _CounterIndexDivisor;
            }
            set
            {
                ReportPropertyChanging("CounterIndexDivisor");
                _CounterIndexDivisor = StructuralObject.SetValidValue(value, "CounterIndexDivisor");
                ReportPropertyChanged("CounterIndexDivisor");
            }
        }

        private Nullable<double> _ExpectedShuntValue;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> ExpectedShuntValue
        {
            get
            {
                return _ExpectedShuntValue;
            }
            set
            {
                ReportPropertyChanging("ExpectedShuntValue");
                _ExpectedShuntValue = StructuralObject.SetValidValue(value, "ExpectedShuntValue");
                ReportPropertyChanged("ExpectedShuntValue");
            }
        }

        /// <summary>
        /// When GenericType is INCREMENTAL_SENS and SensorType is not IDS_IND_INCREMENTAL, a
        /// non-null, non-zero value here selects RPM_NamurInputPullup; otherwise RPM_Voltage is
        /// chosen. This is how the runtime type is told apart, because SetSensorAndGenericType
        /// stores both as IDS_Cnt.
        /// </summary>
        private Nullable<long> _PulsesPerRound;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> PulsesPerRound
        {
            get
            {
                return _PulsesPerRound;
            }
            set
            {
                ReportPropertyChanging("PulsesPerRound");
                _PulsesPerRound = StructuralObject.SetValidValue(value, "PulsesPerRound");
                ReportPropertyChanged("PulsesPerRound");
            }
        }

        private Nullable<long> _GlitchFilter;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> GlitchFilter
        {
            get
            {
                return _GlitchFilter;
            }
            set
            {
                ReportPropertyChanging("GlitchFilter");
                _GlitchFilter = StructuralObject.SetValidValue(value, "GlitchFilter");
                ReportPropertyChanged("GlitchFilter");
            }
        }

        private Nullable<long> _Polarity;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> Polarity
        {
            get
            {
                return _Polarity;
            }
            set
            {
                ReportPropertyChanging("Polarity");
                _Polarity = StructuralObject.SetValidValue(value, "Polarity");
                ReportPropertyChanged("Polarity");
            }
        }

        private Nullable<long> _CAN_ActiveQueryEnabled;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> CAN_ActiveQueryEnabled
        {
            get
            {
                return _CAN_ActiveQueryEnabled;
            }
            set
            {
                ReportPropertyChanging("CAN_ActiveQueryEnabled");
                _CAN_ActiveQueryEnabled = StructuralObject.SetValidValue(value, "CAN_ActiveQueryEnabled");
                ReportPropertyChanged("CAN_ActiveQueryEnabled");
            }
        }

        private string _CAN_ActiveQuery;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string CAN_ActiveQuery
        {
            get
            {
                return _CAN_ActiveQuery;
            }
            set
            {
                ReportPropertyChanging("CAN_ActiveQuery");
                _CAN_ActiveQuery = StructuralObject.SetValidValue(value, true, "CAN_ActiveQuery");
                ReportPropertyChanged("CAN_ActiveQuery");
            }
        }

        private Nullable<double> _CAN_ActiveQueryRate;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> CAN_ActiveQueryRate
        {
            get
            {
                return _CAN_ActiveQueryRate;
            }
            set
            {
                ReportPropertyChanging("CAN_ActiveQueryRate");
                _CAN_ActiveQueryRate = StructuralObject.SetValidValue(value, "CAN_ActiveQueryRate");
                ReportPropertyChanged("CAN_ActiveQueryRate");
            }
        }

        private Nullable<long> _MeasRangeMicroStrain;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> MeasRangeMicroStrain
        {
            get
            {
                return _MeasRangeMicroStrain;
            }
            set
            {
                ReportPropertyChanging("MeasRangeMicroStrain");
                _MeasRangeMicroStrain = StructuralObject.SetValidValue(value, "MeasRangeMicroStrain");
                ReportPropertyChanged("MeasRangeMicroStrain");
            }
        }

        /// <summary>
        /// Lower range bound. When it is null, ToISensor uses the negated Range, so Range 5 with
        /// RangeMin null gives -5..5, and RangeMin 0 gives 0..5.
        /// </summary>
        private Nullable<double> _RangeMin;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> RangeMin
        {
            get
            {
                return _RangeMin;
            }
            set
            {
                ReportPropertyChanging("RangeMin");
                _RangeMin = StructuralObject.SetValidValue(value, "RangeMin");
                ReportPropertyChanged("RangeMin");
            }
        }

        /// <summary>
        /// Copied to ISensor.UniqueSensor only when it has a value.
        /// </summary>
        private Nullable<bool> _IsUnique;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> IsUnique
        {
            get
            {
                return _IsUnique;
            }
            set
            {
                ReportPropertyChanging("IsUnique");
                _IsUnique = StructuralObject.SetValidValue(value, "IsUnique");
                ReportPropertyChanged("IsUnique");
            }
        }

        /// <summary>
        /// Only a stored true has an effect: ToISensor then ORs NeedsAdaptation into the sensor
        /// status. False and null both leave the status alone.
        /// </summary>
        private Nullable<bool> _NeedsAdaptation;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> NeedsAdaptation
        {
            get
            {
                return _NeedsAdaptation;
            }
            set
            {
                ReportPropertyChanging("NeedsAdaptation");
                _NeedsAdaptation = StructuralObject.SetValidValue(value, "NeedsAdaptation");
                ReportPropertyChanged("NeedsAdaptation");
            }
        }

        /// <summary>
        /// Nullable double with the standard setter, separate from ActiveSupplyVoltage above.
        /// </summary>
        private Nullable<double> _ActiveSupply;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> ActiveSupply
        {
            get
            {
                return _ActiveSupply;
            }
            set
            {
                this.ReportPropertyChanging("ActiveSupply");
                this._ActiveSupply = StructuralObject.SetValidValue(value, "ActiveSupply");
                this.ReportPropertyChanged("ActiveSupply");
            }
        }

        /// <summary>
        /// Copied to ISensor.CalibratorName.
        /// </summary>
        private string _CalInitials;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string CalInitials
        {
            get
            {
                return _CalInitials;
            }
            set
            {
                this.ReportPropertyChanging("CalInitials");
                _CalInitials = StructuralObject.SetValidValue(value, true, "CalInitials");
                this.ReportPropertyChanged("CalInitials");
            }
        }

        /// <summary>
        /// Written as the ChannelNameAlias setting only when it is neither null nor empty, so an
        /// empty string does not clear an alias the sensor may already carry.
        /// </summary>
        private string _ChannelName;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ChannelName
        {
            get
            {
                return _ChannelName;
            }
            set
            {
                ReportPropertyChanging("ChannelName");
                _ChannelName = StructuralObject.SetValidValue(value, true, "ChannelName");
                ReportPropertyChanged("ChannelName");
            }
        }

        /// <summary>
        /// Nullable bool column with the standard setter pattern.
        /// </summary>
        private Nullable<bool> _perc_NotActive;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> perc_NotActive
        {
            get
            {
                return _perc_NotActive;
            }
            set
            {
                this.ReportPropertyChanging("perc_NotActive");
                this._perc_NotActive = StructuralObject.SetValidValue(value, "perc_NotActive");
                this.ReportPropertyChanged("perc_NotActive");
            }
        }

        /// <summary>
        /// Raw image bytes, handed unchanged to Sensor.SensorImageRaw by ToISensor.
        /// </summary>
        private byte[] _SensorImage;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public byte[] SensorImage
        {
            get
            {
                // Unlike the other getters, this one goes through StructuralObject.GetValidValue,
                // which Entity Framework defines as returning a copy of the byte array. Changing
                // the returned array in place does not change the entity or mark it modified;
                // assign a new array through the setter instead.
                return StructuralObject.GetValidValue(_SensorImage);
            }
            set
            {
                ReportPropertyChanging("SensorImage");
                _SensorImage = StructuralObject.SetValidValue(value, true, "SensorImage");
                ReportPropertyChanged("SensorImage");
            }
        }

        /// <summary>
        /// Bit flags cast straight to Sensor.SensorModifiedMask by ToISensor when non-null, so the
        /// stored number must use that mask's bit layout.
        /// </summary>
        private Nullable<long> _perc_Modified;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> perc_Modified
        {
            get
            {
                return _perc_Modified;
            }
            set
            {
                this.ReportPropertyChanging("perc_Modified");
                this._perc_Modified = StructuralObject.SetValidValue(value, "perc_Modified");
                this.ReportPropertyChanged("perc_Modified");
            }
        }

        private Nullable<long> _ExcitationType;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> ExcitationType
        {
            get
            {
                return _ExcitationType;
            }
            set
            {
                ReportPropertyChanging("ExcitationType");
                _ExcitationType = StructuralObject.SetValidValue(value, "ExcitationType");
                ReportPropertyChanged("ExcitationType");
            }
        }

        /// <summary>
        /// Used by ScaleType 64 for the probe and transformer sensor types. There it replaces the
        /// second parsed value, and NaN is turned into 1.0. A null here makes the cast in that
        /// branch throw, which the branch catches and reports.
        /// </summary>
        private Nullable<double> _Probe_Factor;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> Probe_Factor
        {
            get
            {
                return _Probe_Factor;
            }
            set
            {
                ReportPropertyChanging("Probe_Factor");
                _Probe_Factor = StructuralObject.SetValidValue(value, "Probe_Factor");
                ReportPropertyChanged("Probe_Factor");
            }
        }

        /// <summary>
        /// Probe setting text with the standard nullable string setter.
        /// </summary>
        private string _Probe_Setting;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Probe_Setting
        {
            get
            {
                return _Probe_Setting;
            }
            set
            {
                ReportPropertyChanging("Probe_Setting");
                _Probe_Setting = StructuralObject.SetValidValue(value, true, "Probe_Setting");
                ReportPropertyChanged("Probe_Setting");
            }
        }

        /// <summary>
        /// Copied to ISensor.RMSRange only when it has a value.
        /// </summary>
        private Nullable<bool> _RMSRange;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> RMSRange
        {
            get
            {
                return _RMSRange;
            }
            set
            {
                this.ReportPropertyChanging("RMSRange");
                this._RMSRange = StructuralObject.SetValidValue(value, "RMSRange");
                this.ReportPropertyChanged("RMSRange");
            }
        }

        /// <summary>
        /// Barcode text, copied to ISensor.Barcode.
        /// </summary>
        private string _Barcode;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Barcode
        {
            get
            {
                return _Barcode;
            }
            set
            {
                ReportPropertyChanging("Barcode");
                _Barcode = StructuralObject.SetValidValue(value, true, "Barcode");
                ReportPropertyChanged("Barcode");
            }
        }

    }
}
