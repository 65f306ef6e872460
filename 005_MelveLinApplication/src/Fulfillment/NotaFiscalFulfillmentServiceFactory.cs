/*
 * Chooses the ImportarNota implementation for an incoming fiscal note. DeterminarTipoNota may
 * first reroute the requested type to SIMBOLICA based on markers in the XML text. GetService then
 * maps the resulting string to a new service instance.
 */
using MelveLin.DTO.Models.SisLog;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.Enums;
using System;

namespace MelveLin.Application.Fulfillment
{
    public class NotaFiscalFulfillmentServiceFactory
    {
        public NotaFiscalFulfillmentServiceBase GetService(string tipoNota, string xmlNota)
        {
            // The rerouted type decides which service is built, so markers in the XML can override
            // the caller's type.
            tipoNota = DeterminarTipoNota(tipoNota, xmlNota);

            // Matching is exact and case-sensitive against the listed literals.
            switch (tipoNota)
            {
                case "TRANSFERENCIA":
                    // Each call builds a new instance through its parameterless constructor.
                    return new NotaFulfillmentTransferenciaService();
                case "SIMBOLICA":
                    return new NotaSimbolicaService();
                case "VENDA_AUT":
                    return new NotaFulfillmentVendaAutService();
                case "CTE":
                    return new NotaFulfillmentCteService();
                case "INUTILIZADA":
                    return new NotaFulfillmentInutilizadaService();
                case "VENDA_CANC":
                    return new NotaFulfillmentVendaCancService();
                case "DEVOLUCAO_AUT":
                    return new NotaDevolucaoAutService();
                default:
                    // An unknown or differently cased type raises ArgumentException.
                    throw new ArgumentException("Tipo de nota fiscal não suportado.");
            }
        }

        public string DeterminarTipoNota(string tipoNota, string xmlNota)
        {
            // Because && binds tighter than ||, INBOUND_RETURN reroutes only TRANSFERENCIA notes,
            // while INBOUND_NEGATIVE or REMOVED-inbound reroute any type. For example, VENDA_AUT
            // with INBOUND_NEGATIVE in the XML becomes SIMBOLICA.
            if ((tipoNota == EnumTipoNotaFiscalFulfillment.TRANSFERENCIA.ToString() && xmlNota.Contains("INBOUND_RETURN")) ||
                xmlNota.Contains("INBOUND_NEGATIVE") || xmlNota.Contains("REMOVED-inbound"))
            {
                return EnumTipoNotaFiscalFulfillment.SIMBOLICA.ToString();
            }

            return tipoNota;
        }
    }
}
