/*
 * Models the JSON payload of Kafka work-order events: KafkaPayload has one property per event
 * kind, and each event class holds the ids and times that event carries. Names are lower
 * camelCase, so a deserializer binding by name expects keys spelled the same way. Most times are
 * strings and are not parsed; only Workordercheckedout.actualPickUpTime is a DateTime.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    class ScaMensagemKafkaResult
    {
    }
    /// <summary>
    /// Every event property is a reference type, so any event absent from a message stays null, and
    /// checking which properties are non-null tells which events a message carried.
    /// </summary>
    public class KafkaPayload
    {
        public Workordercreated workOrderCreated { get; set; }
        public Jobadded jobAdded { get; set; }
        public Partadded partAdded { get; set; }
        public Labouradded labourAdded { get; set; }
        public Partremoved partRemoved { get; set; }
        public Labourremoved labourRemoved { get; set; }
        public Jobremoved jobRemoved { get; set; }
        public Workorderdeleted workOrderDeleted { get; set; }
        public Workorderbooked workOrderBooked { get; set; }
        public Jobplanningupdated jobPlanningUpdated { get; set; }
        public Workorderupdated workOrderUpdated { get; set; }
        public Workordercheckedin workOrderCheckedIn { get; set; }
        public Workordercheckedout workOrderCheckedOut { get; set; }
        public Workorderappointmentupdated workOrderAppointmentUpdated { get; set; }
        public Partupdated partUpdated { get; set; }
        public Labourupdated labourUpdated { get; set; }
        public Jobupdated jobUpdated { get; set; }
        public Jobfinished jobFinished { get; set; }
        public Jobstarted jobStarted { get; set; }
    }

    public class Workordercreated
    {
        public string organizationId { get; set; }
        public string workOrderId { get; set; }
    }

    public class Jobadded
    {
        public string jobId { get; set; }
    }

    /// <summary>
    /// Part and labour events pair a jobId with the part or labour id; the added, removed and
    /// updated versions share this shape.
    /// </summary>
    public class Partadded
    {
        public string jobId { get; set; }
        public string partId { get; set; }
    }

    public class Labouradded
    {
        public string jobId { get; set; }
        public string labourId { get; set; }
    }

    public class Partremoved
    {
        public string jobId { get; set; }
        public string partId { get; set; }
    }

    public class Labourremoved
    {
        public string jobId { get; set; }
        public string labourId { get; set; }
    }

    public class Jobremoved
    {
        public string jobId { get; set; }
    }

    /// <summary>
    /// Created, deleted and updated work-order events carry the same two fields, organizationId and
    /// workOrderId.
    /// </summary>
    public class Workorderdeleted
    {
        public string organizationId { get; set; }
        public string workOrderId { get; set; }
    }

    /// <summary>
    /// Booked and appointment-updated events carry the same agreed drop-off and pick-up times, kept
    /// as unparsed strings.
    /// </summary>
    public class Workorderbooked
    {
        public string agreedDropOffTime { get; set; }
        public string agreedPickUpTime { get; set; }
    }

    /// <summary>
    /// Planned start and end times stay strings, so their format is whatever the message sent.
    /// </summary>
    public class Jobplanningupdated
    {
        public string jobId { get; set; }
        public string plannedStartTime { get; set; }
        public string plannedEndTime { get; set; }
    }

    public class Workorderupdated
    {
        public string organizationId { get; set; }
        public string workOrderId { get; set; }
    }

    public class Workordercheckedin
    {
        public string actualDropOffTime { get; set; }
    }

    /// <summary>
    /// The only DateTime in the payload: unlike actualDropOffTime at check-in it is parsed when
    /// read, and stays DateTime.MinValue if the key is missing.
    /// </summary>
    public class Workordercheckedout
    {
        public DateTime actualPickUpTime { get; set; }
    }

    public class Workorderappointmentupdated
    {
        public string agreedDropOffTime { get; set; }
        public string agreedPickUpTime { get; set; }
    }

    public class Partupdated
    {
        public string jobId { get; set; }
        public string partId { get; set; }
    }

    public class Labourupdated
    {
        public string jobId { get; set; }
        public string labourId { get; set; }
    }

    public class Jobupdated
    {
        public string jobId { get; set; }
    }

    /// <summary>
    /// Finish and start events pair the job with its actual time as a string.
    /// </summary>
    public class Jobfinished
    {
        public string jobId { get; set; }
        public string actualEndTime { get; set; }
    }

    public class Jobstarted
    {
        public string jobId { get; set; }
        public string actualStartTime { get; set; }
    }


}
