/*
 * Staging shape for an order. OrderId and Id are strings, IdOld is an int, and the ERP creation
 * and update dates are nullable so they can stay unset until written.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class CumpasOrderTemp
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string? DistributorCode { get; set; }
        public string? JsonOrder { get; set; }
        public DateTime? dataCriacaoERP { get; set; }
        public DateTime? dataAtualizacaoERP { get; set; }
        public string? OrderId { get; set; }
        public string? Id { get; set; }
        public int IdOld { get; set; }
    }
}
