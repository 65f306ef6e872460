/*
 * The outer class has no members of its own; only its nested VerificaSeEventoPossuiReciboEntrega,
 * holding NrRecArqBase, carries data.
 */
using MelveLin.Utils;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class FatEFDReinfExcluirEventoBaseModel
    {
        public class VerificaSeEventoPossuiReciboEntrega
        {
            public string NrRecArqBase { get; set; }
        }
    }
}
