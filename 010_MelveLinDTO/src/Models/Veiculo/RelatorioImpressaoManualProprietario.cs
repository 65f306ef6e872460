/*
 * Holds one row of the owner's-manual print query and the filters that select rows. Besides the
 * raw query fields, the row class derives a street number from Endereco and turns two dates into
 * day/month/year text for the report, all in getters computed on each read. Clone gives a shallow
 * copy so a row can be duplicated and changed without touching the source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using MelveLin.Utils.Attributes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Enums;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ResultadoQueryImpressaoManualProprietario
    {
        public string? Identidade { get; set; }
        /// <summary>
        /// Has no backing field: each read re-parses Endereco through BuscaNroEndereco, so a change
        /// to Endereco changes Numero.
        /// </summary>
        public string? Numero
        {
            get
            {
                return BuscaNroEndereco(Endereco);
            }
        }

        private string BuscaNroEndereco(string? Endereco)
        {
            // The pattern takes the digits after a comma, skipping spaces: "Rua A, 123" matches "
            // 123", trimmed to "123"; "Rua A, 12B" gives "12".
            var nro = Endereco.Match(@"(?<=,)\s*\d+");

            // An address with no digits after a comma, such as "Rua A s/n", returns the text S/N
            // instead of null or empty.
            if (!nro.Success)
                return "S/N";

            return nro.Value.Trim();
        }
        public string? TipoVenda { get; set; }
        public string? NomeVendedor { get; set; }
        public string? DescricaoTipoVenda { get; set; }
        public string? NumeroNotaFiscal { get; set; }
        public string? SerieNotaFiscal { get; set; }
        public DateTime? DataEntradaSaida { get; set; }
        public string? Cliente { get; set; }
        public string? Nome { get; set; }
        public string? TipoVia { get; set; }
        public string? Endereco { get; set; }
        public string? Bairro { get; set; }
        public string? Cep { get; set; }
        public string? Cidade { get; set; }
        public string? UF { get; set; }
        public string? Estado { get; set; }
        public string? CnpjCpf { get; set; }
        public string? Veiculo { get; set; }
        public string? Chassi { get; set; }
        public string? Modelo { get; set; }
        public string? Local { get; set; }
        public string? Placa { get; set; }
        public string? Motor { get; set; }
        public string? RazaoSocial { get; set; }
        public DateTime? DtaNascimento { get; set; }
        public string? Cor { get; set; }
        public string? CodigoConcessionaria { get; set; }
        public string? Telefone { get; set; }
        public ResultadoQueryImpressaoManualProprietario Clone()
        {
            // MemberwiseClone copies every field; strings are immutable and nullable dates are
            // values, so setting a property on the copy does not touch the original.
            return (ResultadoQueryImpressaoManualProprietario)this.MemberwiseClone();
        }

        public string? DtaNascimentoRelatorio
        {
            get
            {
                // Null and DateTime.MinValue both print as empty; otherwise 5 March 2001 prints
                // 05/03/2001, with '/' replaced by the current culture's date separator.
                if (!DtaNascimento.HasValue || DtaNascimento.Value == DateTime.MinValue)
                    return "";

                return DtaNascimento.Value.ToString("dd/MM/yyyy");
            }
        }
        public string? DataEntradaSaidaRelatorio
        {
            get
            {
                if (!DataEntradaSaida.HasValue || DataEntradaSaida.Value == DateTime.MinValue)
                    return "";

                return DataEntradaSaida.Value.ToString("dd/MM/yyyy");
            }
        }
        public string FisJur { get; set; }
    }
    public class ParametrosImpressaoManualProprietarioRelatorio
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Cliente { get; set; }
        public int? NumInicial { get; set; }
        public int? NumFinal { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public int EscolhaImpressao { get; set; }
        public int NroImpressoes { get; set; }
        public List<string>? ChassisParaImprimir { get; set; }
    }
}
