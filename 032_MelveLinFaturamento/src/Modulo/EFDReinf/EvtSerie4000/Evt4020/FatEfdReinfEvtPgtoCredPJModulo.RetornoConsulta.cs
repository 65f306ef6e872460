/*
 * Builds payment-to-legal-entity consultation responses from a list of header records, one
 * response per beneficiary group. The centralized path groups records by beneficiary CNPJ alone.
 * The non-centralized path groups them by CNPJ plus establishment number. Both paths pick one
 * representative record per group and pass it, with the group's Ids, to a shared builder, which
 * fetches payment identifications, sets the receipt number and appends a validated response.
 */
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000;
using MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4020
{
    public partial class FatEfdReinfEvtPgtoCredPJModulo : BaseModulo, IFatEFDReinfModulo
    {
        #region RetornaConsultaCentralizado

        /// <summary>
        /// Returns the list it receives, with at most one response added for each distinct
        /// beneficiary CNPJ.
        /// </summary>
        private List<FatConsultaPgtoCredPJResponse> RetornaConsultaCentralizado(List<FatConsultaPgtoCredPJResponse> listaDeEventosDaConsulta, List<FatEFDEvtPgtoCredPJCapaModel> listaDeIDs, string requestId, ParametrosIniciais retornoParametrosIniciais)
        {
            // Anonymous types compare by value, so Distinct yields each CNPJ once even when
            // several records share it.
            foreach (dynamic c in listaDeIDs.Select(x => new { x.CnpjBenef }).Distinct())
            {
                foreach (var regIDs in listaDeIDs)
                {
                    if (c.CnpjBenef.Equals(regIDs.CnpjBenef))
                    {
                        // A record becomes the group's representative if it is the only record for
                        // its CNPJ or has a non-blank Id. A CNPJ with several records that all
                        // lack an Id adds no response.
                        if (listaDeIDs.Count(x => x.CnpjBenef.Equals(regIDs.CnpjBenef)) <= 1 || (string.IsNullOrWhiteSpace(regIDs.Id) == false))
                        {
                            // Collects the Ids of every record with this CNPJ, not only the
                            // representative's, so the payment lookup covers the whole group.
                            var novaListaIDs = listaDeIDs.Where(x => x.CnpjBenef.Equals(regIDs.CnpjBenef)).Distinct().Select(x => new { x.Id });

                            listaDeEventosDaConsulta = RetornaConsultaComum(novaListaIDs, regIDs, listaDeEventosDaConsulta, requestId, retornoParametrosIniciais);
                            // Stops after the first representative so the same group is not built
                            // twice.
                            break;
                        }
                    }
                }
            }

            return listaDeEventosDaConsulta;
        }

        #endregion

        #region RetornaConsultaComum

        /// <summary>
        /// The representative record supplies the beneficiary, establishment and supplier data. The
        /// other records in the group contribute only their Ids.
        /// </summary>
        private List<FatConsultaPgtoCredPJResponse> RetornaConsultaComum(IEnumerable<dynamic> novaListaIDs, FatEFDEvtPgtoCredPJCapaModel regIDs, List<FatConsultaPgtoCredPJResponse> listaDeEventosDaConsulta, string requestId, ParametrosIniciais retornoParametrosIniciais)
        {
            // Distinct Ids are joined with "','", so Ids 10, 11 and 10 become 10','11.
            var registro = string.Join("','", novaListaIDs.Select(x => x.Id).Distinct());
            List<IdePgto?>? idePgto = ObterListaIdePgto(regIDs.CnpjBenef, registro, regIDs.NrInscEstab, requestId, retornoParametrosIniciais, regIDs.CodFornecedor);

            var ideBenef = new IdeBenef()
            {
                CnpjBenef = regIDs.CnpjBenef,
                NmBenef = regIDs.NmBenef,
                IsenImun = regIDs.IsenImun,
                IdePgto = idePgto
            };

            // A receipt is looked up only for rectifications (IndRetif "2") that have no receipt
            // yet. An existing receipt on a rectification is kept. In every other case NrRecibo is
            // set to null.
            regIDs.NrRecibo = regIDs.IndRetif.Equals("2") ? (string.IsNullOrWhiteSpace(regIDs.NrRecibo) ? new FatEFDReinfGer().BuscarUltimoRecibo(regIDs.Id) : regIDs.NrRecibo) : null;

            // The list is changed in place and also returned.
            listaDeEventosDaConsulta.Add(ValidarEmpresaEbeneficiario(regIDs, ideBenef));

            return listaDeEventosDaConsulta;
        }

        #endregion

        #region RetornaConsultaNaoCentralizado

        /// <summary>
        /// Follows the centralized flow, but a group is a pair of CNPJ and establishment number, so
        /// one CNPJ spread over two establishments yields two responses.
        /// </summary>
        private List<FatConsultaPgtoCredPJResponse> RetornaConsultaNaoCentralizado(List<FatConsultaPgtoCredPJResponse> listaDeEventosDaConsulta, List<FatEFDEvtPgtoCredPJCapaModel> listaDeIDs, string requestId, ParametrosIniciais retornoParametrosIniciais)
        {
            foreach (dynamic c in listaDeIDs.Select(x => new { x.CnpjBenef, x.NrInscEstab }).Distinct())
            {
                foreach (var regIDs in listaDeIDs)
                {
                    if (c.NrInscEstab.Equals(regIDs.NrInscEstab) && c.CnpjBenef.Equals(regIDs.CnpjBenef))
                    {
                        // Applies the same representative rule, counted within the pair rather
                        // than across the whole CNPJ.
                        if (listaDeIDs.Count(x => x.CnpjBenef.Equals(regIDs.CnpjBenef) && x.NrInscEstab.Equals(regIDs.NrInscEstab)) <= 1 || (string.IsNullOrWhiteSpace(regIDs.Id) == false))
                        {
                            var novaListaIDs = listaDeIDs.Where(x => x.CnpjBenef.Equals(regIDs.CnpjBenef) && x.NrInscEstab.Equals(regIDs.NrInscEstab)).Distinct().Select(x => new { x.Id });

                            listaDeEventosDaConsulta = RetornaConsultaComum(novaListaIDs, regIDs, listaDeEventosDaConsulta, requestId, retornoParametrosIniciais);
                            break;
                        }
                    }
                }
            }

            return listaDeEventosDaConsulta;
        }

        #endregion
    }
}
