/*
 * Describes one ProvidenciaComprador row and the filter used to list such rows. Four read-only
 * properties derive display values from the stored fields. LocalizacaoCompleta joins the five
 * location parts. ObsCompleto appends vehicle data to Observacao. CorLegenda picks a legend color
 * from the available, requested, ordered and branch quantities, and NomeCorLegenda turns that
 * color into its enum name. The filter checks S/N flags and 0-to-2 indexes through validation
 * attributes.
 */
using MelveLin.Utils.Enums;
using MelveLin.Utils.Extensions;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

#nullable enable

namespace MelveLin.DTO.Models.Pecas
{
    public class ProvidenciaCompradorModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public string? DesItemEstoque { get; set; }
        public DateTime? DtaEmissao { get; set; }
        public string? Placa { get; set; }
        public string? ItemEstoquePub { get; set; }
        public int ItemEstoque { get; set; }
        public decimal PrecPublicoAtual { get; set; }
        public string? Marca { get; set; }
        public double QtdPedida { get; set; }
        public double Disponivel { get; set; }
        public double Quantidade { get; set; }
        public decimal QtdeFilial { get; set; }
        public DateTime DtaInclusao { get; set; }
        public char Providencia { get; set; }
        public int StatusProvidencia { get; set; }
        public int? NroSolicitacao { get; set; }
        public int? NroLancamento { get; set; }
        public int? NroOS { get; set; }
        public int Contador { get; set; }
        public int? Fonte { get; set; }
        public int UsuarioSolicitante { get; set; }
        public string? DesFonte { get; set; }
        public string? Chassi { get; set; }
        public string? Modelo { get; set; }
        public int AnoModelo { get; set; }
        public int AnoFabricacao { get; set; }
        public string? ClassABC { get; set; }
        public int Grupo { get; set; }
        public decimal? OppDisponivel { get; set; }
        public decimal PrecoAlternativo { get; set; }
        public decimal PrecoGarantia { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
        public decimal PrecoReposicao { get; set; }
        public decimal CustoMedio { get; set; }
        public string? UltimoFornecedor { get; set; }
        /// <summary>
        /// The five location parts start empty, so LocalizacaoCompleta has text even before they
        /// are set; a part later set to null adds nothing, because interpolation prints null as
        /// empty.
        /// </summary>
        public string LocacaoZona { get; set; } = string.Empty;
        public string LocacaoRua { get; set; } = string.Empty;
        public string LocacaoEstante { get; set; } = string.Empty;
        public string LocacaoPrateleira { get; set; } = string.Empty;
        public string LocacaoNumero { get; set; } = string.Empty;
        /// <summary>
        /// The parts are joined with no separator: Zona "A", Rua "01", Estante "B", Prateleira "2"
        /// and Numero "15" give "A01B215".
        /// </summary>
        public string LocalizacaoCompleta => $"{LocacaoZona}{LocacaoRua}{LocacaoEstante}{LocacaoPrateleira}{LocacaoNumero}";
        public string? NomeFantasia { get; set; }
        public double QtdContabil { get; set; }

        public string? Observacao { get; set; }
        public string ObsCompleto
        {
            get
            {
                // Starts from Observacao as is, so with no vehicle data the result is Observacao
                // itself, which can be null. Appending to a null string treats it as empty.
                string obsCompleto = Observacao;

                if (!string.IsNullOrEmpty(this.Modelo))
                {
                    // No separator goes before the vehicle text: Observacao "Urgente" with Modelo
                    // "X1" gives "UrgenteVeículo: X1".
                    obsCompleto += "Veículo: " + this.Modelo;
                }
                if (!string.IsNullOrEmpty(Chassi))
                {
                    // Chassi and Placa each bring their own leading comma, whether or not earlier
                    // parts were added.
                    obsCompleto += ", Chassi: " + this.Chassi;

                }
                if (!string.IsNullOrEmpty(this.Placa))
                {
                    obsCompleto += ", Placa: " + this.Placa;

                }
                return obsCompleto;
            }
        }
        public int CorLegenda
        {
            get
            {
                // Green when Disponivel covers Quantidade. Otherwise the tests run in order and
                // the first match wins. With Quantidade 5: Disponivel 2 gives Blue; Disponivel 0
                // and QtdPedida 5 give Red even if QtdeFilial is positive; Disponivel 0, QtdPedida
                // 3 and QtdeFilial 1 give Gray; everything else gives Black.
                if (this.Disponivel < this.Quantidade)
                {
                    //Atendimento Parcial
                    if (this.Disponivel > 0)
                    {
                        return (int)CorCSSProvidenciaEnun.Blue;
                    }
                    //Reservadas
                    if (this.QtdPedida >= this.Quantidade)
                    {
                        // Reached only when Disponivel is zero or below, so Red never applies to a
                        // row with some stock available.
                        return (int)CorCSSProvidenciaEnun.Red;
                    }
                    //Leste
                    if (DoubleExtensions.IsEqual(this.Disponivel, 0) && this.QtdeFilial > 0)
                    {
                        return (int)CorCSSProvidenciaEnun.Gray;
                    }
                    //Faltas
                    return (int)CorCSSProvidenciaEnun.Black;
                }
                else
                {
                    //Providenciadas
                    return (int)CorCSSProvidenciaEnun.Green;
                }
            }
        }

        /// <summary>
        /// Casts CorLegenda back to the enum and calls ToString, which yields the member name, such
        /// as "Green", because CorLegenda only returns enum values.
        /// </summary>
        public string NomeCorLegenda => ((CorCSSProvidenciaEnun)this.CorLegenda).ToString();
    }

    /// <summary>
    /// Filter for listing ProvidenciaComprador rows. Empresa and Revenda are plain ints; the text
    /// fields Departamentos, PlacaContato and NumerosOS are optional strings passed as given.
    /// </summary>
    public class ProvidenciaCompradorFiltroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// A JSON body cannot set Relatorio, so it stays 'N' unless code assigns it. The pattern
        /// must match the whole value, so only 'S' or 'N' passes.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: S -> Sim ou N -> Não")]
        [JsonIgnore] //Propriedade 'Relatorio' nao eh passada via POST, mas sim Fixada pelo Endpoint do Swagger
        public char Relatorio { get; set; } = 'N';
        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: S -> Sim ou N -> Não")]
        public char TodosAtendimentos { get; set; }
        public int StatusProvidencia { get; set; }
        public int RevendaSelecionada { get; set; }
        public int Fonte { get; set; }
        public string? Departamentos { get; set; }
        public string? CodigoFabricante { get; set; }
        public decimal? ValorAuxInicial { get; set; }
        public decimal? ValorAuxFinal { get; set; }
        public string? PlacaContato { get; set; }
        public string? NumerosOS { get; set; }
        public DateTime? DataInicial { get; set; }
        public int? Contato { get; set; }
        public string? ClienteNome { get; set; }
        /// <summary>
        /// An omitted TipoNota or ItensIncorporados arrives as 0, the first option, and 3 or -1
        /// fails validation.
        /// </summary>
        [Range(0, 2, ErrorMessage = "Indice fora da margem esperada. 0 = Com Disponível / 1 = Sem Disponível / 2 = Todos")]
        public int TipoNota { get; set; }
        [Range(0, 2, ErrorMessage = "Indice fora da margem esperada. 0 = Sim / 1 = Não / 2 = Todos")]
        public int ItensIncorporados { get; set; }
        public int Usuario { get; set; }
    }
}
