/*
 * Describes one database row under English-named properties. Column attributes give the database
 * column name for mappers that honour ColumnAttribute, and properties without one depend on the
 * mapper's own naming. Several members are typed object? and accept any value. Three members get
 * default values when the object is constructed.
 */
using MelveLin.DTO.Interfaces;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaEdiBdResult
	{
		[Column("EMPRESA")]
		public int Empresa {  get; set; }
		[Column("REVENDA")]
		public int Revenda { get; set; }
		[Column("NUMERO_DN")]
		public string? DealerCode { get; set; }
		[Column("NRO_RR")]
		public string? ClaimNumber { get; set; }
        /// <summary>
        /// ClaimYear, ProductType, SubGroup and the other properties without a Column attribute are
        /// not tied to a named column here.
        /// </summary>
        public string? ClaimYear { get; set; }
		[Column("NRO_RR_ORIGEM")]
		public string? DealerRefNumber { get; set; }
		[Column("RECONSIDERACAO")]
		public string? ReconsiderationId { get; set; }
		/// <summary>
		/// object? members take any value, boxed if it is a value type, and get no type checking.
		/// </summary>
		public object? ModuleCommonVersionId { get; set; }
		public object? PlanCommonCode { get; set; }
		[Column("CHASSI")]
		public string? ChassiNumber { get; set; }
		[Column("MOTOR")]
		public string? EngineNumber { get; set; }
        public int? ProductType { get; set; }
		[Column("NRO_OS")]
		public int? WorkOrder { get; set; }
		[Column("PECA_CAUSADORA")]
		public string? DamageCausingPart { get; set; }
		[Column("COD_FALHA")]
		public int? FaultCode { get; set; }
		[Column("COD_GRUPO_DEFEITO")]
		public int? MainGroup { get; set; }
        public string? SubGroup { get; set; }
		[Column("COD_NATUREZA_GARANTIA")]
		public int? NatureCode { get; set; }
        public object? DeliveryCodeId { get; set; }
        public char? ExportVehicleId { get; set; }
        public DateTime? InvoiceDate { get; set; }
        /// <summary>
        /// The attribute, not the property name, decides the column: DTA_INSP_ENTREGA feeds
        /// DeliveryDate and DTA_ENCERRAMENTO feeds RepairDate. Renaming the property keeps the
        /// mapping, but changing the attribute text moves it.
        /// </summary>
        [Column("DTA_INSP_ENTREGA")]
        public DateTime? DeliveryDate { get; set; }
        public string? MileageId { get; set; }
        [Column("DTA_ENCERRAMENTO")]
        public DateTime? RepairDate { get; set; }
        [Column("KILOMETRAGEM")]
        public int? RepairMileage { get; set; }
        [Column("DTA_REPARO_ANT")]
        public DateTime? PreviousRepairDate { get; set; }
        [Column("KM_REPARO_ANT")]
        public int? PreviousMileage { get; set; }
        [Column("KM_PICKUP")]
        public int? PickUpMileage { get; set; }
        [Column("KM_GUINHO")]
        public int? RoadRideMileage { get; set; }
        public long? ScaniaAssistanceCase { get; set; }
        public string? FieldTestCode { get; set; }
        public string? CampaignCode { get; set; }
        public string? ClaimReason { get; set; }
        public string? ModuleTypeCode { get; set; }
        public object? PlannedMileage { get; set; }
        public object? Parts { get; set; }
        public object? Labour { get; set; }
        public object? LabourU { get; set; }
        public object? SpecialCost { get; set; }
        /// <summary>
        /// Save starts as 'S' and FailureNumber as "01" on every new instance. A mapper or caller
        /// may still overwrite either value.
        /// </summary>
        public char? Save { get; set; } = 'S';
        public string? FailureNumber { get; set; } = "01";
        /// <summary>
        /// DateTime.Now is read in local machine time when the instance is created, not when it is
        /// stored. An object built and saved five minutes later keeps the earlier time.
        /// </summary>
        public DateTime? RegistrationDate { get; set; } = DateTime.Now;
    }
}
