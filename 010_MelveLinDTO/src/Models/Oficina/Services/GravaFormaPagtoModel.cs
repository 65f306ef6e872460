/*
 * Holds the input for recording payment conditions of one NroOs: ids, decimal totals, parameter
 * objects, flags and per-category decimal values. Two read-only properties switch on
 * PbEncerrarOSPorSolicitacao between whole-order values and per-request values. Both are marked
 * JsonIgnore, so System.Text.Json leaves them out of serialized output.
 */
using MelveLin.DTO.Models.Geral;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Oficina.Services
{
    public class GravaFormaPagtoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroOs { get; set; }
        public string PvNroOS { get; set; }
        public decimal ValorTotal { get; set; }
        public decimal ValorServicos { get; set; }
        public decimal ValorPecas { get; set; }
        public decimal ValIssRetido { get; set; }
        public string TipoServicoOS { get; set; }
        /// <summary>
        /// Reading this property returns PbTipoServicoOSNroSol when PbEncerrarOSPorSolicitacao is
        /// true and TipoServicoOS otherwise. For example, with the flag set, TipoServicoOS "A" and
        /// PbTipoServicoOSNroSol "B", it returns "B". The value is worked out on each read, so
        /// changing the flag changes the result at once.
        /// </summary>
        [JsonIgnore]
        public string TipoServicoOsConsulta
        {
            get
            {
                if (PbEncerrarOSPorSolicitacao)
                {
                    return PbTipoServicoOSNroSol;
                }

                return TipoServicoOS;
            }
        }

        public FechaOsOfiParametroModel Parametros { get; set; }

        public bool ImprimeNFSeparada { get; set; }

        public FechaOsParametrosRevendaModel ParametrosRevenda { set; get; }

        public char CondicaopagDiferente { get; set; }

        public bool PbGarantiaRenault { get; set; }

        public string PbTipoServicoOSNroSol { get; set; }

        public bool PbEncerrarOSPorSolicitacao { get; set; }

        public int? PvTipoIndustrializacao { get; set; }

        public int? PvCondicaoPgtoPecasRecapagem { get; set; }

        public int? PvCondicaoPgtoServicosRecapagem { get; set; }

        public int? PvCondicaoPadraoInd { get; set; }

        public string PbListSolicitacoesFechamento { get; set; }

        /// <summary>
        /// Returns PbListSolicitacoesFechamento only while PbEncerrarOSPorSolicitacao is true, and
        /// null otherwise. When the flag is false, a stored list stays hidden here even if it was
        /// set.
        /// </summary>
        [JsonIgnore]
        public string SolicitacoesFechamento 
        { 
            get
            {
                return PbEncerrarOSPorSolicitacao ? PbListSolicitacoesFechamento : null;
            }
        }

        public char? PvImprimeServicoNF { get; set; }
        
        public decimal TotPecasSt { get; set; }

        public decimal TotPecasPn { get; set; }

        public decimal PvValReposicaoPN { get; set; }

        public decimal PvValReposicaoST { get; set; }

        public decimal PvValReembolsoPN { get; set; }

        public decimal PvValReembolsoST { get; set; }

        public decimal PvTotICMSRetido { get; set; }

        public decimal PvFCPST { get; set; }
    }
}
