[assembly: global::System.Data.Entity.Core.Objects.DataClasses.EdmSchemaAttribute()]

namespace Perception.SensorManagement.DatabaseSupport.HBMDB
{
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    
    /// <summary>
    /// There are no comments for SELDAVIKSensorDB_PerceptionEntities in the schema.
    /// </summary>
    public class SELDAVIKSensorDB_PerceptionEntities : ObjectContext
    {
        /// <summary>
        /// Both sets stay null until their property is first read.
        /// </summary>
        private ObjectSet<Groups> _Groups;
        private ObjectSet<SenPara> _SenPara;

        /// <summary>
        /// Initializes a new SELDAVIKSensorDB_PerceptionEntities object using the connection string found in the 'SELDAVIKSensorDB_PerceptionEntities' section of the application configuration file.
        /// </summary>
        public SELDAVIKSensorDB_PerceptionEntities() : 
                base("name=SELDAVIKSensorDB_PerceptionEntities", "SELDAVIKSensorDB_PerceptionEntities")
        {
            // Lazy loading is switched on in every constructor, so related rows load when first
            // touched; keep the three constructors consistent.
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        /// <summary>
        /// Initialize a new SELDAVIKSensorDB_PerceptionEntities object.
        /// </summary>
        public SELDAVIKSensorDB_PerceptionEntities(string connectionString) : 
                base(connectionString, "SELDAVIKSensorDB_PerceptionEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        /// <summary>
        /// Initialize a new SELDAVIKSensorDB_PerceptionEntities object.
        /// </summary>
        public SELDAVIKSensorDB_PerceptionEntities(EntityConnection connection) : 
                base(connection, "SELDAVIKSensorDB_PerceptionEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        /// <summary>
        /// There are no comments for Groups in the schema.
        /// </summary>
        public ObjectSet<Groups> Groups
        {
            get
            {
                if ((this._Groups == null))
                {
                    // The set is created on first access and then reused for the life of this
                    // context.
                    this._Groups = base.CreateObjectSet<Groups>("Groups");
                }
                return this._Groups;
            }
        }
    
        /// <summary>
        /// There are no comments for SenPara in the schema.
        /// </summary>
        public ObjectSet<SenPara> SenPara
        {
            get
            {
                if ((this._SenPara == null))
                {
                    // Same lazy creation as Groups; "SenPara" must match the entity set name in
                    // the model.
                    this._SenPara = base.CreateObjectSet<SenPara>("SenPara");
                }
                return this._SenPara;
            }
        }
        /// <summary>
        /// There are no comments for Groups in the schema.
        /// </summary>
        public void AddToGroups(Groups groups)
        {
            // The row is only attached as Added; nothing reaches the database until SaveChanges
            // runs.
            base.AddObject("Groups", groups);
        }
    
        /// <summary>
        /// There are no comments for SenPara in the schema.
        /// </summary>
        public void AddToSenPara(SenPara senPara)
        {
            // Attached as Added under the "SenPara" set; SaveChanges must still be called to
            // persist it.
            base.AddObject("SenPara", senPara);
        }
    }
}
