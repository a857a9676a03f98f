/*
 * Defines how one activity behaves inside a process, written as a Process XML element. Its flags,
 * route behaviour, priority, default route and filter become attributes, and its routes become
 * Route elements inside a Routes element. InputType and DisplayName give the editable settings a
 * checkbox, enumeration or number input and a label. Ignore marks properties whose values, as the
 * class summary states, may come from another system. The constructor creates the routes list,
 * timer settings and event settings, so none of these is null on a new instance.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// This DTO is passed to the client to resolve all the current data
    /// Bear in mind that the value of properties with Ignore attribute could be retrieved from other system
    /// Please follow the comments to make sure that data is passed in proper possition
    /// </summary>
    [XmlRoot("Process")]
    public class DtoActivityProcessDefinition : DtoBase<DtoActivityProcessDefinition>
    {
        /// <summary>
        /// Work item audits start on, document audits off, transactional processing stopped and the
        /// priority factor at 1. The remaining bool flags start false, and the default destination
        /// starts at 0.
        /// </summary>
        public DtoActivityProcessDefinition()
        {
            ConditionalRoutes = new List<DtoActivityRoute>();
            TimerSettings = new DtoActivityTimerSettings();
            EventConfiguration = new DtoEventNotificationSettings();
            CollectsWorkItemAudits = true;
            CollectsDocumentAudits = false;
            StopsTransactionalProcessing = true;
            PriorityFactor = 1;
        } 

        #region Which process attributes to be saved into the Database

        [XmlAttribute(AttributeName = "isEndActivity")]
        [InputType(InputType.checkbox)]
        [DisplayName("Is end activity")]
        public bool IsEndActivity { get; set; }

        [XmlAttribute(AttributeName = "isMergeActivity")]
        [Ignore]
        [InputType(InputType.checkbox)]
        [DisplayName("Is merger activity")]
        public bool IsMerger { get; set; }

        [XmlAttribute(AttributeName = "collectsWorkItemAudits")]
        [Ignore]
        [InputType(InputType.checkbox)]
        [DisplayName("Collects work item audits")]
        public bool CollectsWorkItemAudits { get; set; }

        [XmlAttribute(AttributeName = "collectsDocumentAudits")]
        [Ignore]
        [InputType(InputType.checkbox)]
        [DisplayName("Collects document audits")]
        public bool CollectsDocumentAudits { get; set; }

        /// <summary>
        /// The misspelled obsolete name only reads and writes ForceDataPersistence, so setting
        /// either name changes the one stored value.
        /// </summary>
        [XmlAttribute(AttributeName = "persistData")]
        [InputType(InputType.checkbox)]
        [DisplayName("Force data persistance")]
        [Ignore]
        [System.Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the ForceDataPersistence property instead.")]
        public bool ForceDataPersistance
        {
            get { return ForceDataPersistence; }
            set { ForceDataPersistence = value; }
        }

        [XmlAttribute(AttributeName = "persistData")]
        [InputType(InputType.checkbox)]
        [DisplayName("Force data persistence")]
        public bool ForceDataPersistence { get; set; }

        [XmlAttribute(AttributeName = "stopTransactionProcess")]
        [InputType(InputType.checkbox)]
        [DisplayName("Stops transactional processing")]
        public bool StopsTransactionalProcessing { get; set; }

        [XmlAttribute(AttributeName = "stopIfNewInstance")]
        [Ignore]
        public bool StopIfNewInstance { get; set; }

        #endregion

        /// <summary>
        /// XmlIgnore keeps ActivityInstance out of the XML, and the constructor does not create it,
        /// so it is null until assigned.
        /// </summary>
        [XmlIgnore]
        [Ignore]
        public DtoActivityInstanceInfo ActivityInstance { get; set; }

        [XmlAttribute(AttributeName = "routeBehavior")]
        [Ignore]
        [InputType(InputType.enumeration)]
        [DisplayName("Multi routes behaviour")]
        public DtoMultipleMatchingRoutesBehavior MultiRoutesBehavior { get; set; }

        [XmlAttribute(AttributeName = "priorityFactor")]
        [Ignore]
        [InputType(InputType.number)]
        [DisplayName("Priority factor")]
        public double PriorityFactor { get; set; }

        [XmlAttribute(AttributeName = "defaultRouteActivityInstanceID")]
        [Ignore]
        public int DefaultDestinationActivityID { get; set; }

        /// <summary>
        /// SplitAt has no XmlAttribute, so XmlSerializer writes it as a child element rather than
        /// as an attribute.
        /// </summary>
        [Ignore]
        public string SplitAt { get; set; }

        /// <summary>
        /// XmlSerializer leaves a null string attribute such as filter out of the XML.
        /// </summary>
        [XmlAttribute(AttributeName = "filter")]
        [Ignore]
        [DisplayName("Filter expression")]
        public string ActivityFilter { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        //DO Use List
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "As this object is classical DTO, is OK to have setter on list because the list will be set from outside. And a List is needed for serialization.")]
        //For DTO's Lists are OK
        [XmlArray("Routes")]
        [XmlArrayItem("Route")]
        [Ignore]
        public List<DtoActivityRoute> ConditionalRoutes { get; set; }

        /// <summary>
        /// TimerSettings and EventConfiguration have no XML naming attributes, so as members they
        /// are written as elements named after these properties, not after the XmlRoot names of
        /// their types.
        /// </summary>
        [Ignore]
        public DtoActivityTimerSettings TimerSettings { get; set; }

        [Ignore]
        public DtoEventNotificationSettings EventConfiguration { get; set; }
    }
}
