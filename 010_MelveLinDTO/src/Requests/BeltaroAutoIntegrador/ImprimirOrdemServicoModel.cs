/*
 * Defines two order-of-service print shapes. ImprimirOrdemServicoModel is the JSON payload, with
 * its dates turned into date-only strings. ImprimirOrdemServicoParametrosModel is the incoming
 * request, validated with data annotations on top of RelatorioBeltaroAutoIntegradorRequestModel.
 * Several of the request's options are nullable so a caller can leave them out, while the payload
 * uses plain values.
 */
using MelveLin.DTO.Models.Geral;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.BeltaroAutoIntegrador
{
    public class ImprimirOrdemServicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Marca { get; set; }
        public int Usuario { get; set; }
        [JsonIgnore]
        public DateTime DataProcessamentoDT { get; set; }
        public string DataProcessamento => DataProcessamentoDT.ToString("yyyy-MM-dd");
        public string LoginUsuario { get; set; }
        public int CodigoOSEspecial { get; set; }
        /// <summary>
        /// Like DataProcessamentoDT, only the formatted DataOS string reaches the JSON, so the time
        /// of day is lost.
        /// </summary>
        [JsonIgnore]
        public DateTime DataOSDT { get; set; }
        public string DataOS => DataOSDT.ToString("yyyy-MM-dd");
        public string OSGarantia { get; set; }
        public int FabricanteGarantia { get; set; }
        public long NroContato { get; set; }
        public int NroOS { get; set; }
        public int TipoOS { get; set; }
        /// <summary>
        /// CupomRevisaoLorneren is excluded from the JSON payload.
        /// </summary>
        [JsonIgnore]
        public string CupomRevisaoLorneren { get; set; }
        public bool ImprimirPecasServicos { get; set; }
        public bool ListarDevolucoes { get; set; }
        public bool ListarTodosTipos { get; set; }
        public bool Reimpressao { get; set; }
        public int MarcaSelecionada { get; set; }
        public int TipoImpressao { get; set; }
        /// <summary>
        /// Starts as an empty list, so serializing a fresh instance writes an empty array rather
        /// than null.
        /// </summary>
        public List<string> TipoItens { get; set; } = new List<string>();
    }

    public class ImprimirOrdemServicoParametrosModel: RelatorioBeltaroAutoIntegradorRequestModel
    {
        /// <summary>
        /// Range caps NroOS at 9999999, which is seven digits: 10000000 fails with the message, and
        /// negatives fail as well because the minimum is 0.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Número da ordem de serviço pode ter um máximo de 7 digitos")]
        public int NroOS { get; set; }
        public int? ClienteNF { get; set; }
        public bool? ImprimirPecasServicos { get; set; }
        public bool? ListarDevolucoes { get; set; }
        public bool? ListarTodosTipos { get; set; }
        /// <summary>
        /// Not nullable, unlike the neighbouring flags, so an omitted value reads as false.
        /// </summary>
        public bool Reimpressao { get; set; }
        public int? MarcaSelecionada { get; set; }
        public bool? ImprimirCapaAssinatura { get; set; }
        public List<string> TipoItens { get; set; } = new List<string>();
    }
}
