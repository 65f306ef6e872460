/*
 * Defines one title-row shape per source. Most share the Empresa, Revenda, Titulo, Duplicata,
 * Cliente and ValTitulo fields and differ in the extra matching fields each adds, such as Nsu,
 * authorization number, fees or emission date. ObterTitulosFaturamento is the exception: it keeps
 * only ValTitulo and adds Operacao, Tipo, TipoCobranca and Caixa beside Departamento, Banco and
 * Origem.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro.ImportacaoPagamento
{
    /// <summary>
    /// Adds Nsu, NsuRede, NumeroAutorizacaoCartao, TransactionId and Status to the common title
    /// fields. It is the only shape here with TransactionId.
    /// </summary>
    public class ObterTitulosDtef
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Titulo is a long in each shape, matching CartoesCreditoModel.Titulo.
        /// </summary>
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public string NumeroLoteCartao { get; set; }
        public int Cliente { get; set; }
        public decimal ValTitulo { get; set; }
        public int Origem { get; set; }
        public string Nsu { get; set; }
        public string NsuRede { get; set; }
        public string NumeroAutorizacaoCartao { get; set; }
        public string TransactionId { get; set; }
        public int Departamento { get; set; }
        public string Nome { get; set; }
        public string Estabelecimento { get; set; }
        /// <summary>
        /// Banco is an int in every shape here, while CartoesCreditoModel.Banco is a string.
        /// </summary>
        public int Banco { get; set; }
        public string DesBanco { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// Carries two rates, TaxaAdministradora and TaxaCobranca, and no Nsu fields.
    /// </summary>
    public class ObterTitulosRedecard
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public string NumeroLoteCartao { get; set; }
        public int Cliente { get; set; }
        public decimal ValTitulo { get; set; }
        public int Origem { get; set; }
        public int Departamento { get; set; }
        public string Nome { get; set; }
        public decimal TaxaAdministradora { get; set; }
        public string Estabelecimento { get; set; }
        public int Banco { get; set; }
        public string DesBanco { get; set; }
        public decimal TaxaCobranca { get; set; }
    }
    /// <summary>
    /// Matches ObterTitulosDtef field for field, except that it has no TransactionId.
    /// </summary>
    public class ObterTitulosBeltaroPay
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public string NumeroLoteCartao { get; set; }
        public int Cliente { get; set; }
        public decimal ValTitulo { get; set; }
        public int Origem { get; set; }
        public string Nsu { get; set; }
        public string NsuRede { get; set; }
        public string NumeroAutorizacaoCartao { get; set; }
        public int Departamento { get; set; }
        public string Nome { get; set; }
        public string Estabelecimento { get; set; }
        public int Banco { get; set; }
        public string DesBanco { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// Has TaxaAdministradora and DtaEmissao but no Estabelecimento. DtaEmissao is the only date
    /// field among these shapes.
    /// </summary>
    public class ObterTitulosOutros
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public string NumeroLoteCartao { get; set; }
        public int Cliente { get; set; }
        public decimal ValTitulo { get; set; }
        public int Origem { get; set; }
        public decimal TaxaAdministradora { get; set; }
        public int Departamento { get; set; }
        public string Nome { get; set; }
        public DateTime DtaEmissao { get; set; }
        public int Banco { get; set; }
        public string DesBanco { get; set; }
    }

    /// <summary>
    /// Has no title key at all. Caixa and Banco are non-nullable ints, so values left unset read as
    /// 0.
    /// </summary>
    public class ObterTitulosFaturamento
    {
        public int Operacao { get; set; }
        public int Departamento { get; set; }
        public string Tipo { get; set; }
        public string TipoCobranca { get; set; }
        public int Caixa { get; set; }
        public int Banco { get; set; }
        public int Origem { get; set; }
        public decimal ValTitulo { get; set; }
    }

    /// <summary>
    /// Has the same fields as ObterTitulosRedecard, without TaxaCobranca.
    /// </summary>
    public class ObterTitulosCieloReg2Capa6Model
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public string NumeroLoteCartao { get; set; }
        public int Cliente { get; set; }
        public decimal ValTitulo { get; set; }
        public int Origem { get; set; }
        public int Departamento { get; set; }
        public string Nome { get; set; }
        public string Estabelecimento { get; set; }
        public int Banco { get; set; }
        public string DesBanco { get; set; }
        public decimal TaxaAdministradora { get; set; }

    }
}
