/*
 * Holds settings in NFEV and NFSV pairs: for each suffix, a transaction type of up to 3 characters
 * and three nullable integer codes. One character flag sits between them. Only the two transaction
 * strings carry validation.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiParametroEmissaoNFAux
    {
        [MaxLength(3)]
        public string? TipoTransacaoNFEV { get; set; }
        [MaxLength(3)]
        public string? TipoTransacaoNFSV { get; set; }
        public int? CodigoTributacaoNFEV { get; set; }
        public int? CodigoTributacaoNFSV { get; set; }
        public int? CodigoCFOPNFEV { get; set; }
        public int? CodigoCFOPNFSV { get; set; }
        public int? CondPagtoNFEV { get; set; }
        public char? GeraNumeracaoNFOS { get; set; }
        public int? CondPagtoNFSV { get; set; }
    }
}
