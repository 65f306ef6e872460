/*
 * Pairs a Cgccpf string with its NomeRazao; both stay null until assigned.
 */
using MelveLin.DTO.Attributes;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class FatClienteSimplesModel
    {
        public string Cgccpf { get; set; }
        public string NomeRazao { get; set; }
    }
}
