/*
 * Carry the filters for service-order quality-control queries. The base class holds the company
 * and dealer codes and optional order, contact, chassis and date filters. The checklist request
 * adds test-date bounds, a client and the responsible users, which arrive as one comma-separated
 * string and are parsed into integers on demand.
 */
using MelveLin.Faturamento.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace MelveLin.DTO.Requests.FluxoOficina.ControleQualidade.OrdemServico {
    public class OrdemServicoCheckListRequest : OrdemServicoSolicitacaoRequest {
        public DateTime? DataInicialRealizacaoTeste { get; set; }

        public DateTime? DataFinalRealizacaoTeste { get; set; }
        public string SelRegistroCodigoUsuarioResponsavel { get; set; }

        /// <summary>
        /// JsonIgnore keeps this derived list out of JSON, so only the raw string travels.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public IEnumerable<int> CodigosUsuariosResponsavel {
            get {
                // Select is deferred, so "3,15" yields 3 then 15 only while being enumerated, and
                // a non-numeric item throws then. A null string throws as soon as the property is
                // read.
                return SelRegistroCodigoUsuarioResponsavel.Split(",").Select(int.Parse);
            }
        }

        public int? CodigoCliente { get; set; }
    }

    public class OrdemServicoSolicitacaoRequest {
        [Required(ErrorMessage = "Código da empresa não informado!")]
        public int CodigoEmpresa { get; set; }

        [Required(ErrorMessage = "Código da revenda não informado!")]
        public int CodigoRevenda { get; set; }

        public Int64? CodigoContato { get; set; }

        public int? NumeroOrdemServico { get; set; }

        public string Chassi { get; set; }

        public DateTime? DataInicialOrdemServico { get; set; }

        public DateTime? DataFinalOrdemServico { get; set; }

        public int CbInspecFinalizada { get; set; }
    }
}
