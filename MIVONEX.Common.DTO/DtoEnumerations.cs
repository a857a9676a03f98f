using System;
using System.Xml.Serialization;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Not is a modifier bit: NotEquals is 0x03, IsNotNull is 0x101, and GreaterThanOrEqual is 0x06
    /// with both Greater and Equal set. A new base operator needs its own unused bit.
    /// </summary>
    [Flags]
    public enum SearchOperator
    {
        Not = 0x01,
        Equal = 0x02,
        NotEquals = Not | Equal,
        Greater = 0x04,
        GreaterThanOrEqual = Greater | Equal,
        Less = 0x08,
        LessThanOrEqual = Less | Equal,
        StartsWith = 0x10,
        EndsWith = 0x20,
        Contains = 0x40,
        NotContains = Not | Contains,
        ListContains = 0x80,
        IsNull = 0x100,
        IsNotNull = Not | IsNull,
    }

    public enum Operator
    {
        And,
        Or,
    }

    public enum DTORoutingAction
    {
        Routed,
        DefaultRoute,
        Filtered,
    }


    /// <summary>
    /// NA sits at 999, away from the ordinal run, so states appended after NotExist do not reach
    /// it.
    /// </summary>
    public enum DtoServiceState
    {
        Stopped,
        Stopping,
        Started,
        Starting,
        Paused,
        Exist,
        NotExist,
        NA = 999,
    }

    public enum DtoServiceHealth
    {
        Responding,
        NotResponding,
        Checked,
        NotChecked,
        NA = 999
    }

    public enum DtoServiceLocationType
    {
        WindowsService,
        IISSite,
        Database,
        FilePath,
    }

    public enum DtoPackageActivityType
    {
        File,
        Folder,
    }

    public enum DtoContinousMode
    {
        None,
        Seconds,
        Minutes,
        Hours
    }

    public enum DtoDeleteProcessEnum
    {
        CanDelete, 
        NewestProcess, 
        WorkItemsExists,  
        ProcessDoesNotExist,    
        DeletionFailed,
    }
    
    public enum DtoIconType
    {
        None,
        png,
        svg
    };

    public enum VariableValueLevel
    {
        None,
        Global,
        Client,
        Project,
        Process,
        Environment,
    }

    public enum DtoMonthlyMode
    {
        Day,
        Week,
    }

    public enum DtoSLAStatus
    {
        OK,
        Warning,
        Overdue,
        Finished
    }


    public enum ExternalUserRolesOptions
    {
        None,
        AssignedToMe,
        AssignedToMeOrIsEmpty,
        ExternalUserMatches,
        ExternalUserMatchesOrIsEmpty,
        ExternalRoleMatches,
        ExternalRoleMatchesOrIsEmpty
    }

    /// <summary>
    /// State of a Work Item
    /// </summary>
    public enum DtoWorkItemStatus
    {
        /// <summary>
        /// Work Item can be reserved and started
        /// </summary>
        Ready,
        /// <summary>
        /// Work Item is running
        /// </summary>
        Locked,
        /// <summary>
        /// Work Item is deleted
        /// </summary>
        Deleted,
        /// <summary>
        /// Work Item had errors or was unreserved during the execution
        /// </summary>
        Error,

        /// <summary>
        /// Work Item was reserved by some Activity Host
        /// </summary>
        Reserved,

        /// <summary>
        /// Work Item has completed the activity
        /// </summary>
        Done,

        /// <summary>
        /// Work Item finished its Activity execution and waits until all other parallel Activity executions are completed
        /// </summary>
        WaitingMerge,

        /// <summary>
        /// Work Item was suspended because no route led to a next activity
        /// </summary>
        SuspendedNoConditionalRouteMatched = 7,
    };

    public enum DtoWorkItemValidity
    {
        Valid,
        InvalidWorkItemID,
        InvalidActivityInstanceID,
        InvalidDocumentID,
    }


    /// <summary>
    /// ActivityDocumentation adds no new value, so a member appended after it without a value would
    /// get 4, the same as activityConfig.
    /// </summary>
    public enum DtoPackageType
    {
        SingleLibrary,//Only One Dll
        zipPackage,//zip or internal MIVONEX package format
        msi,
        activityHelp,
        activityConfig,
        /// <summary>Same value as <see cref="activityHelp"/>; kept because under Mono ToString() of that value gives this name (ActivityPackageCreation's error shows it).</summary>
        ActivityDocumentation = activityHelp,
    }

    public enum DtoActivityConfigurationType
    {
        Integrated,
        ExternalWithURL,
        ExternalWithFiles
    }
    
    /// <summary>
    /// MIVONEX data types
    /// </summary>
    public enum DtoMIVONEXDataType
    {
        /// <summary>
        /// Explicit numbers with -1 for unknown; keep each number when adding or reordering
        /// members.
        /// </summary>
        MIVONEXUnknown = -1,
        MIVONEXString = 0,
        MIVONEXDouble = 1,
        MIVONEXBoolean = 2,
        MIVONEXInteger = 3,
        MIVONEXDateTime = 4,
        MIVONEXDecimal = 5,
        MIVONEXLong = 6,
        MIVONEXShort = 7,
        MIVONEXChar = 8,
        Label = 9,
        MIVONEXObject = 10,
        Date = 11,
        Memo = 12,
        Password = 13
    }

    /// <summary>
    /// Specifies the type of the Activity Instance execution.
    /// </summary>
    public enum DtoActivityExecutionType
    {
        /// <summary>
        /// Specifies that the Activity Instance is time driven type and its execution should be triggered by the time unit.
        /// </summary>
        TimeDriven,

        /// <summary>
        /// Specifies that the Activity Instance is document driven type and its execution should be triggered by the Reserving of the Work Item.
        /// </summary>
        DocumentDriven,

        /// <summary>
        /// Specifies that the Activity Instance is External and its execution is not managed by the platform.
        /// </summary>
        External,

        /// <summary>
        /// Specifies that the Activity Instance is System and its execution is managed by the platform.
        /// </summary>
        System,

        /// <summary>
        /// Specifies that the Activity Instance is Agent and its execution is managed by the Agent tool.
        /// </summary>
        Agent,
        /// <summary>
        /// Implicit values 5 and 6, following Agent.
        /// </summary>
        EventDrivenInitializer,
        EventDrivenResponder
    }

    public enum DtoDesignerShapeType
    {
        Activity,
        CondittionSplitter,
        GoTo,
    }


    public enum DtoMultipleMatchingRoutesBehavior
    {
        /// <summary>
        /// XmlEnum makes XML carry "0" and "1" instead of the member names; JSON output is not
        /// affected by it.
        /// </summary>
        [System.Xml.Serialization.XmlEnum(Name = "0")]
        FailIfMultiMatch,
        [System.Xml.Serialization.XmlEnum(Name = "1")]
        PickFirstMatching
    }

    public enum DtoTimerMode
    {
        /// <summary>
        /// Specifies the Timer execution to be continuous in time delay (after each execution the next one is triggered).
        /// </summary>
        Continuous = 0,

        /// <summary>
        /// Specifies the Timer execution to be triggered daily at some specified time.
        /// </summary>
        Daily = 1,

        /// <summary>
        /// Specifies the Timer execution to be triggered weekly at some specified day and time.
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// Specifies the Timer execution to be triggered monthly at some specified day and time.
        /// </summary>
        Monthly = 3,
    }

    /// <summary>
    /// Defines the Timer time unit.
    /// </summary>
    public enum DtoTimerTimeUnit
    {
        Minute = 0,
        Hour = 1,
        Day = 2,
        Month = 3,
    }

    /// <summary>
    /// Extension reuses 2 and Text starts explicitly at 4 after DocumentTree's implicit 3; a member
    /// added without a value right after Extension would get 3 and clash with DocumentTree.
    /// </summary>
    public enum DtoSystemMediaType
    {
        None,
        TableList,
        CustomExtension,
        DocumentTree,
        /// <summary>Same value as <see cref="CustomExtension"/>; kept because under Mono ToString() of that value gives this name.</summary>
        Extension = CustomExtension,
        /// <summary>Text content of a document, loaded on demand only.</summary>
        Text = 4,
        /// <summary>Pre-content of a document, loaded on demand only.</summary>
        PreContent = 5,
        /// <summary>Media belonging to the work item.</summary>
        WorkItem = 6,
    }
}
