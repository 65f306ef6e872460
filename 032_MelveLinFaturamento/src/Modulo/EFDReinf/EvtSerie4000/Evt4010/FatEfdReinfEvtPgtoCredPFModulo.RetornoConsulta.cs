/*
 * Builds consultation responses for payment-to-individual events by grouping the loaded records in
 * one of two ways: by beneficiary CPF alone (centralized) or by CPF plus establishment number
 * (non-centralized). Each group picks one representative record and passes it to
 * RetornaConsultaComum. That method fetches payment, dependent and health-plan details, sets the
 * receipt number and appends one response. Both grouping methods add to the list they receive and
 * return it. Groups are visited in the order their values first appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using MelveLin.Utils;
using FluentValidation;
using MelveLin.Utils.Extensions;
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.Infra.Modulos;
using Dapper;
using Newtonsoft.Json;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010;
using System.Data;
using IdePgto = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.IdePgto;
using IdeDep = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.IdeDep;
using IdeOPSaude = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.IdeOPSaude;
using IdeBenef = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.IdeBenef;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4010
{
    public partial class FatEfdReinfEvtPgtoCredPFModulo : BaseModulo, IFatEFDReinfEvtPgtoCredPFModulo
    {
        private List<FatConsultaPgtoCredPFResponse> RetornaConsultaCentralizado(List<FatConsultaPgtoCredPFResponse> listaDeEventosDaConsulta, List<FatEFDEvtPgtoCredPFModel> listaDeIDs, string requestId, ParametrosIniciais retornoParametrosIniciais)
        {
            foreach (var reg in listaDeIDs.Select(x => x.CPFBenef).Distinct())
            {
                foreach (var regIDs in listaDeIDs)
                {
                    if (!reg.Equals(regIDs.CPFBenef))
                        continue;

                    // A record becomes the group's representative if it is the only record for its
                    // CPF or if it has a non-blank ID. When a CPF has several records and all
                    // their IDs are blank, no response is added for it.
                    if (listaDeIDs.Count(x => x.CPFBenef.Equals(regIDs.CPFBenef)) <= 1 || !string.IsNullOrWhiteSpace(regIDs.ID))
                    {
                        // Payments are looked up for every ID that shares this CPF, not just the
                        // representative's ID.
                        var novaListaIds = listaDeIDs.Where(x => x.CPFBenef.Equals(regIDs.CPFBenef)).Distinct()
                            .Select(x => new { x.ID });

                        listaDeEventosDaConsulta = RetornaConsultaComum(novaListaIds, regIDs, listaDeEventosDaConsulta, requestId, retornoParametrosIniciais);
                        // Stopping after the first representative keeps the output to one response
                        // per CPF.
                        break;
                    }
                }
            }

            return listaDeEventosDaConsulta;
        }

        private List<FatConsultaPgtoCredPFResponse> RetornaConsultaComum(IEnumerable<object> novaListaIds, FatEFDEvtPgtoCredPFModel regIDs, List<FatConsultaPgtoCredPFResponse> listaDeEventosDaConsulta, string requestId, ParametrosIniciais retornoParametrosIniciais)
        {
            // Duplicate IDs are removed before joining, so IDs A, A and B become A','B.
            var listaIds = string.Join("','", novaListaIds.Select(x => ((dynamic)x).ID).Distinct());

            List<IdePgto> retornoIdPag = ObterListaIdePgto(regIDs.CPFBenef, listaIds, regIDs.NrInscEstab, requestId, retornoParametrosIniciais, regIDs.CodFornecedor);

            // Dependents and health-plan operators are read with only the representative's ID,
            // unlike payments, which use every ID in the group.
            List<IdeDep> retornoDependente = DbContext.ObterLista<IdeDep>(MontarSqlIdeDep(regIDs.ID), new { CpfBenef = regIDs.CPFBenef, Id = regIDs.ID, RequestId = requestId });

            List<IdeOPSaude> retornoOpSaude = ObterIdeOpSaude(regIDs.ID);

            var retornoIdeBenef = new IdeBenef()
            {
                CPFBenef = regIDs.CPFBenef,
                NmBenef = regIDs.NmBenef,
                IdeDep = retornoDependente,
                IdePgto = retornoIdPag,
                IdeOPSaude = retornoOpSaude
            };

            // When IndRetif is "2", an existing receipt is kept, or the latest receipt for the ID
            // is looked up if it is blank. Any other value clears the receipt. This changes the
            // input model itself before it is mapped.
            regIDs.NrRecibo = regIDs.IndRetif.Equals("2")
                ? (string.IsNullOrWhiteSpace(regIDs.NrRecibo) ? new FatEFDReinfGer().BuscarUltimoRecibo(regIDs.ID) : regIDs.NrRecibo)
                : null;
            listaDeEventosDaConsulta.Add(MontarListaConsultaPgtoCred(regIDs, retornoIdeBenef));
            return listaDeEventosDaConsulta;
        }

        private List<FatConsultaPgtoCredPFResponse> RetornaConsultaNaoCentralizado(List<FatConsultaPgtoCredPFResponse> listaDeEventosDaConsulta, List<FatEFDEvtPgtoCredPFModel> listaDeIDs, string requestId, ParametrosIniciais retornoParametrosIniciais)
        {
            // The anonymous type compares both values, so each pair of CPF and establishment forms
            // its own group and gets at most one response.
            foreach (var reg in listaDeIDs.Select(x => new { x.CPFBenef, x.NrInscEstab }).Distinct())
            {
                foreach (var regIDs in listaDeIDs)
                {
                    if (!(reg.CPFBenef.Equals(regIDs.CPFBenef) && reg.NrInscEstab.Equals(regIDs.NrInscEstab)))
                        continue;

                    // This applies the same representative rule as the centralized path, counted
                    // within the pair instead of the CPF alone.
                    if (listaDeIDs.Count(x => x.CPFBenef.Equals(regIDs.CPFBenef) && x.NrInscEstab.Equals(regIDs.NrInscEstab)) <= 1 || !string.IsNullOrWhiteSpace(regIDs.ID))
                    {
                        var novaListaIds = listaDeIDs.Where(x => x.CPFBenef.Equals(regIDs.CPFBenef) && x.NrInscEstab.Equals(regIDs.NrInscEstab)).Distinct()
                            .Select(x => new { x.ID });

                        listaDeEventosDaConsulta = RetornaConsultaComum(novaListaIds, regIDs, listaDeEventosDaConsulta, requestId, retornoParametrosIniciais);
                        break;
                    }
                }
            }

            return listaDeEventosDaConsulta;
        }
    }
}
