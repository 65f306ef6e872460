/*
 * Plain data shapes for reconciling a bank statement against financial titles, plus two unrelated
 * requests for cancelling a balance and creating a TEF advance. An upload request carries the
 * statement as one string. Its response returns an emission date range and the statement as
 * ArquivoExtratoBancario lines. The same line type then appears in the title-query request and
 * response and in the reconcile request and response, so statement lines keep one shape through
 * every step. TituloParaConciliar plays the same role for titles, and ConciliarTitulosResponse
 * adds a changed-record count and a result text.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Financeiro
{
    public class CancelamentoSaldoModel
    {
        /// <summary>
        /// Required on a non-nullable int cannot fail, because the value is never null; an omitted
        /// field arrives as 0 and still passes validation. The same holds for the other three
        /// fields.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public int Empresa { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int Revenda { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int Titulo { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int Cliente { get; set; }
    }

    public class ConciliacaoExtratoBancarioUploadRequest
    {
        public int Banco { get; set; }
        public int NroBanco { get; set; }
        /// <summary>
        /// The whole statement travels as a single string; this type does no parsing or format
        /// check.
        /// </summary>
        public string ExtratoBancario { get; set; }
    }

    public class ConciliacaoExtratoBancarioUploadResponse
    {
        public DateTime DataIncioEmissao { get; set; }
        public DateTime DataFimEmissao { get; set; }

        /// <summary>
        /// The parsed lines; a null list is possible when nothing sets it.
        /// </summary>
        public List<ArquivoExtratoBancario> ExtratoBancario { get; set; }
    }

    public class ArquivoExtratoBancario
    {
        public string Documento { get; set; }
        public string Historico { get; set; }
        public DateTime Data { get; set; }
        public decimal Valor { get; set; }
        /// <summary>
        /// Unset char fields hold '\0', so a reader cannot tell an omitted flag from one sent as
        /// that character.
        /// </summary>
        public char PagarReceber { get; set; }
        public char IdDebito { get; set; }
        public char IdCredito { get; set; }
        /// <summary>
        /// Shares its name and type with TituloParaConciliar.SeqTitulo, so a statement line and a
        /// title can be compared on this field.
        /// </summary>
        public int SeqTitulo { get; set; }
    }

    public class ConsultaTituloParaConciliarRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Banco { get; set; }
        public DateTime DataIncioEmissao { get; set; }
        public DateTime DataFimEmissao { get; set; }

        public List<ArquivoExtratoBancario> ExtratoBancario { get; set; }
    }

    public class ConsultaTituloParaConciliarResponse
    {
        public List<TituloParaConciliar> Titulos { get; set; }
        public List<ArquivoExtratoBancario> ExtratoBancario { get; set; }
    }

    public class ConciliarTitulosRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public List<TituloParaConciliar> Titulos { get; set; }
        public List<ArquivoExtratoBancario> ExtratoBancario { get; set; }
    }

    public class ConciliarTitulosResponse
    {
        public List<TituloParaConciliar> Titulos { get; set; }
        public List<ArquivoExtratoBancario> ExtratoBancario { get; set; }
        public int RegistrosAlterados { get; set; }
        public string Resultado { get; set; }
    }

    public class TituloParaConciliar
    {
        public int SeqTitulo { get; set; }
        public char Conciliar { get; set; }
        /// <summary>
        /// Cliente and Titulo are long here but int in CancelamentoSaldoModel, so copying a value
        /// above int.MaxValue into that model needs an explicit, checked conversion.
        /// </summary>
        public long Cliente { get; set; }
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public string Historico { get; set; }
        public DateTime DtaEmissao { get; set; }
        /// <summary>
        /// Nullable, so null means no cancellation date; DtaEmissao, by contrast, falls back to
        /// DateTime.MinValue when unset.
        /// </summary>
        public DateTime? DtaCancelamento { get; set; }
        public decimal ValTitulo { get; set; }
        public char PagarReceber { get; set; }
    }
    public class CriaAdiantamentoTEFResponse
    {
        public string Mensagem { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// A long, matching the width of TituloParaConciliar.Titulo.
        /// </summary>
        public long pTitulo { get; set; }
    }

    public class CriaAdiantamentoTEFModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Espelhado { get; set; }
        public DateTime DataProcessamento { get; set; }
        public string LoginUsuario { get; set; }
        public string HabilitaMonitor { get; set; }
        public int pEmpresa { get; set; }
        public int pRevenda { get; set; }
        public int pOperacao { get; set; }
        public int pCliente { get; set; }
        public int pBanco { get; set; }
        public int pUsuario { get; set; }
        public string pNroLote { get; set; }
        public int pParcelas { get; set; }
        public int pOrigem { get; set; }
        public int pDepartamento { get; set; }
        public decimal pValor { get; set; }
        public string pHistorico { get; set; }
        public DateTime pDataOperacao { get; set; }
        public int pOrigemCartao { get; set; }
        /// <summary>
        /// These three are nullable so that "not given" (null) differs from an explicit 0; the
        /// other ints default to 0 when omitted.
        /// </summary>
        public int? pGrupo { get; set; }
        public int? pTransacao { get; set; }
        public int? pCondPag { get; set; }
        public decimal pTaxaAdmin { get; set; }
        public bool pPixStoneBanking { get; set; }
    }
}
