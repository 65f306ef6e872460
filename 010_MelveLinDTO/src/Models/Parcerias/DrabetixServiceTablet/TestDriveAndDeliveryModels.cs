/*
 * Request and response bodies for the dealer queries. DealerBaseRequestModel nests request.FILTER,
 * with the dates, dealer and source system all as strings. The test-drive, delivery and lead
 * wrappers each hold a response payload next to error and fault objects, so one type reads success
 * and error bodies alike. Response headers carry a total count, a protocol id and a status code.
 */
using System.Collections.Generic;
using System;

namespace MelveLin.DTO.Models.Parcerias.DrabetixServiceTablet
{
    public class DealerFilterModel
    {
        public string SIS_ORIGEM { get; set; }
        /// <summary>
        /// Dates are plain strings, so their format is whatever the caller writes.
        /// </summary>
        public string END_DATE { get; set; }
        public string START_DATE { get; set; }
        public string DEALER { get; set; }
    }

    public class DealerRequestModel
    {
        public DealerFilterModel FILTER { get; set; } = new DealerFilterModel();
    }

    public class DealerBaseRequestModel
    {
        public DealerRequestModel request { get; set; } = new DealerRequestModel();
    }

    //TestDrive
    public class TestDriveItemModel
    {
        /// <summary>
        /// TEST_DRIVE_DATE is DateTime? here, but DataTestDrive in ItemRetornoTestDriveModel is
        /// non-nullable, so copying it across needs a fallback for null.
        /// </summary>
        public string VERSION_NAME { get; set; }
        public string NOTES { get; set; }
        public string MODEL_NAME { get; set; }
        public string CHASSI { get; set; }
        public string EIM { get; set; }
        public string DEALER { get; set; }
        public DateTime? TEST_DRIVE_DATE { get; set; }
        public string ID_DOCUMENT { get; set; }
        public string DDT_ATTENDANCE_ID { get; set; }
        public string ID_LEAD { get; set; }
    }

    public class DealerResponseHeaderModel
    {
        public int QTY_TTL { get; set; }
        public string ID_PROTOCOL { get; set; }
        public string STATUS_CODE { get; set; }
    }

    public class TestDriveResponseModel
    {
        /// <summary>
        /// Not initialized, so it is null when the JSON lacks it, unlike the lists in the Retorno
        /// result models.
        /// </summary>
        public List<TestDriveItemModel> LIST_TEST_DRIVE { get; set; }
        public DealerResponseHeaderModel HEADER { get; set; }
    }

    public class TestDriveResponseBaseModel
    {
        public TestDriveResponseModel response { get; set; }
        public ErrorModel error { get; set; }
        /// <summary>
        /// The fault object has its own description field, which ErrorModel lacks.
        /// </summary>
        public FaultModel fault { get; set; }
    }

    public class FaultModel
    {
        public int code { get; set; }
        public string message { get; set; }
        public string description { get; set; }
    }

    //Delivery
    public class DeliveryItemModel
    {
        /// <summary>
        /// DELIVERED_DATE is nullable, while ItemRetornoEntregaVeiculoModel.DataEntrega is not.
        /// </summary>
        public string CHASSI { get; set; }
        public DateTime? DELIVERED_DATE { get; set; }
        public string DELIVERYMAN_DOCUMENT { get; set; }
        public string DEALER { get; set; }
        public string ID_DOCUMENT { get; set; }
        public string DDT_ATTENDANCE_ID { get; set; }
    }

    public class DeliveryResponseModel
    {
        public List<DeliveryItemModel> LIST_DELIVERY { get; set; }
        public DealerResponseHeaderModel HEADER { get; set; }
    }

    public class DeliveryResponseBaseModel
    {
        public DeliveryResponseModel response { get; set; }
        public ErrorModel error { get; set; }
        public FaultModel fault { get; set; }
    }

    //CustomerLeadResponse
    public class CustomerLeadItemModel
    {
        public string MODEL_NAME { get; set; }
        public string STORE_IN { get; set; }
        public int? OPT_IN_AD_NEWS { get; set; }
        public string EIM { get; set; }
        public DateTime? VISIT_DATE { get; set; }
        public string EMAIL { get; set; }
        public string DEALER { get; set; }
        public DateTime? SCHEDULE_DATE { get; set; }
        public string NAME { get; set; }
        public string FORM_CONTACT { get; set; }
        public string VERSION_NAME { get; set; }
        public string NOTES { get; set; }
        public string OPT_IN_DISCLAIMER_AD_NEWS { get; set; }
        public int? OPT_IN_FINANCE { get; set; }
        public string SALESPERSON_DOCUMENT { get; set; }
        public string OPT_IN_DISCLAIMER_FINANCE { get; set; }
        /// <summary>
        /// DDT_ATTENDANCE_DATE and ATTRACTION_MIDIA are non-nullable, so a JSON null in either
        /// makes Newtonsoft.Json throw, while a missing key leaves DateTime.MinValue or 0.
        /// </summary>
        public DateTime DDT_ATTENDANCE_DATE { get; set; }
        public string ID_DOCUMENT { get; set; }
        public string MOBILE { get; set; }
        public int ATTRACTION_MIDIA { get; set; }
        public string DDT_ATTENDANCE_ID { get; set; }
        public string ID_LEAD { get; set; }
    }

    public class CustomerLeadsResponseModel
    {
        public List<CustomerLeadItemModel> LIST_CUSTOMER_LEADS { get; set; }
        public DealerResponseHeaderModel HEADER { get; set; }
    }

    public class CustomerLeadsResponseBaseModel
    {
        /// <summary>
        /// Lead lists exist both at the top level and inside response, so a body may carry them at
        /// either depth, and reading only one of the two misses the other.
        /// </summary>
        public List<CustomerLeadItemModel> LIST_CUSTOMER_LEADS { get; set; }
        public CustomerLeadsResponseModel response { get; set; }
        public ErrorModel error { get; set; }
        public FaultModel fault { get; set; }
    }
}
