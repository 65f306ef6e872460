/*
 * Defines the payment-condition records in three layers. OfiFormaPagamentoBaseModel holds six
 * Required identifying numbers, OfiFormaPagamentoModel adds the amount, percentage and optional
 * title and tax values, and OfiFormaPagamentoUpdateModel pairs those new values with the six base
 * fields copied from a second record. OfiFormaPagamentoEstruturaUpdateModel bundles the two inputs
 * that constructor takes. Required on the int, long, decimal and double members can never fail,
 * since those types are never null, so omitted values arrive as zero.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFormaPagamentoBaseModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public long Contato { get; set; }

        [Required]
        public int Contador { get; set; }

        [Required]
        public int Condicao { get; set; }

        [Required]
        public int NroDias { get; set; }
    }

    public class OfiFormaPagamentoModel : OfiFormaPagamentoBaseModel
    {
        [Required]
        public decimal Valor { get; set; }

        /// <summary>
        /// Percentual is double while Valor is decimal, so any arithmetic between them needs an
        /// explicit conversion.
        /// </summary>
        [Required]
        public double Percentual { get; set; }

        public long? Titulo { get; set; }

        /// <summary>
        /// Limited to 2 characters; null passes.
        /// </summary>
        [MaxLength(2)]
        public string Duplicata { get; set; }

        public int? Ordem { get; set; }

        public int? RevendaTitulo { get; set; }

        public char? Origem { get; set; }

        [MaxLength(35)]
        public string NroPac { get; set; }

        public char? OrcamentoAprovado { get; set; }

        public DateTime? DataVencimento { get; set; }

        public int? Banco { get; set; }

        public double? ValTaxaAdicional { get; set; }

        public decimal? ValBasePiscofinsSt { get; set; }

        public decimal? ValPisSt { get; set; }

        public decimal? ValCofinsSt { get; set; }

        public decimal? ValBaseCsll { get; set; }

        public decimal? ValCsll { get; set; }

        public decimal? ValPecas { get; set; }

        public decimal? ValServicos { get; set; }

        public int? ClienteTitulo { get; set; }
    }

    public class OfiFormaPagamentoUpdateModel : OfiFormaPagamentoModel
    {
        public int OriginalEmpresa { get; set; }

        public int OriginalRevenda { get; set; }

        public long OriginalContato { get; set; }

        public int OriginalContador { get; set; }

        public int OriginalCondicao { get; set; }

        public int OriginalNroDias { get; set; }

        /// <summary>
        /// This is the only constructor, so every instance needs both arguments, and both must be
        /// non-null or the first read throws NullReferenceException. The six Original* values come
        /// from registroOriginal and everything else from registroBase. For example, with
        /// registroOriginal.Condicao 3 and registroBase.Condicao 5, the result has OriginalCondicao
        /// 3 and Condicao 5. A property added to OfiFormaPagamentoModel stays at its default here
        /// until a copy line is added.
        /// </summary>
        public OfiFormaPagamentoUpdateModel(OfiFormaPagamentoModel registroBase, OfiFormaPagamentoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalContato = registroOriginal.Contato;
            Contato = registroBase.Contato;

            OriginalContador = registroOriginal.Contador;
            Contador = registroBase.Contador;

            OriginalCondicao = registroOriginal.Condicao;
            Condicao = registroBase.Condicao;

            OriginalNroDias = registroOriginal.NroDias;
            NroDias = registroBase.NroDias;

            Valor = registroBase.Valor;
            Percentual = registroBase.Percentual;
            Titulo = registroBase.Titulo;
            Duplicata = registroBase.Duplicata;
            Ordem = registroBase.Ordem;
            RevendaTitulo = registroBase.RevendaTitulo;
            Origem = registroBase.Origem;
            NroPac = registroBase.NroPac;
            OrcamentoAprovado = registroBase.OrcamentoAprovado;
            DataVencimento = registroBase.DataVencimento;
            Banco = registroBase.Banco;
            ValTaxaAdicional = registroBase.ValTaxaAdicional;
            ValBasePiscofinsSt = registroBase.ValBasePiscofinsSt;
            ValPisSt = registroBase.ValPisSt;
            ValCofinsSt = registroBase.ValCofinsSt;
            ValBaseCsll = registroBase.ValBaseCsll;
            ValCsll = registroBase.ValCsll;
            ValPecas = registroBase.ValPecas;
            ValServicos = registroBase.ValServicos;
            ClienteTitulo = registroBase.ClienteTitulo;
        }
    }

    public class OfiFormaPagamentoEstruturaUpdateModel
    {
        /// <summary>
        /// NovosDadosRegistro matches the constructor's registroBase parameter and
        /// IdentificadorRegistro its registroOriginal parameter; both stay null until set.
        /// </summary>
        public OfiFormaPagamentoModel NovosDadosRegistro { get; set; }

        public OfiFormaPagamentoBaseModel IdentificadorRegistro { get; set; }
    }
}
