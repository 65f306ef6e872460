/*
 * Holds two optional unsaved-change messages, one for NCR and one for the coupon, plus a boolean
 * permission flag.
 */
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaCupomRevisaoConfiguracoesGeraisModel
    {
        public string? MsgAlteracoesNcrNaoSalvas { get; set; }
        public string? MsgAlteracoesCupomNaoSalvas { get; set; }
        public bool Permissao217 { get; set; }
    }
}
