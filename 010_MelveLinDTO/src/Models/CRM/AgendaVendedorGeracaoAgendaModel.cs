/*
 * Filter for generating a seller agenda. It holds required Empresa, Revenda and Usuario codes and
 * optional customer filters such as region, city, model and a vehicle year range. Boolean switches
 * (DtaNovoContato, DtaAquisicao, DtaSeguro, DtaFinanciamento) sit beside an optional
 * DtaInicial–DtaFinal range, followed by customer-group switches.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class AgendaVendedorGeracaoAgendaModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }

        public string Usuarios { get; set; }

        public string RamoAtividade { get; set; }

        public string Regiao { get; set; }

        public string Cidade { get; set; }

        /// <summary>
        /// The regex runs on the value's string form, so only 0, 1 or 2 pass (0 '&gt;=', 1 '&lt;=',
        /// 2 '='); null skips the check, while 3 or -1 fail.
        /// </summary>
        [RegularExpression(@"^[0-2]$", ErrorMessage = "Apenas números entre [0...2]: 0 -> '>=', 1 -> '<=', 2 -> '='")]
        public int? UltimoContatoCondicao { get; set; }

        public int? UltimoContatoDias { get; set; }

        public string Modelo { get; set; }

        /// <summary>
        /// AnoFabricacao and AnoModelo are bools, not years; the year bounds are AnoVeiculoInicial
        /// and AnoVeiculoFinal.
        /// </summary>
        public bool AnoFabricacao { get; set; }

        public bool AnoModelo { get; set; }

        public int? AnoVeiculoInicial { get; set; }

        public int? AnoVeiculoFinal { get; set; }

        public string Segmento { get; set; }

        public int? TipoFrota { get; set; }

        public string RegiaoVendas { get; set; }

        public string Familia { get; set; }

        public string GrupoFamilia { get; set; }

        public bool DtaNovoContato { get; set; }

        public bool DtaAquisicao { get; set; }

        public bool DtaSeguro { get; set; }

        public bool DtaFinanciamento { get; set; }

        public DateTime? DtaInicial { get; set; }

        public DateTime? DtaFinal { get; set; }

        public string NomeCliente { get; set; }

        public string Apelido { get; set; }

        public bool ClientesSistematica { get; set; }

        public bool ClientesBolsao { get; set; }

        /// <summary>
        /// JsonIgnore keeps DtaAtual out of JSON input and output, so it stays null unless set in
        /// code.
        /// </summary>
        [JsonIgnore]
        public DateTime? DtaAtual { get; set; }
    }
}
