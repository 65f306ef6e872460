/*
 * Declares a row shape whose properties each carry a Column attribute naming a source field, such
 * as DATA or QTD_OS. Each row holds a date, counts by category, and consultant and mechanic codes
 * with names. A filter class is attached to GerencialFiltroPadraoModel through a subclass.
 */
using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace MelveLin.DTO.Models.Gerencial.Oficina
{
    public class OficinaControleDePassagensModel
    {
        [Column("DATA")] public DateTime data { get; set; }
        /// <summary>
        /// Kept separate from data, so nothing keeps the text and the DateTime in step.
        /// </summary>
        [Column("DATA_TEXTO")] public string dataTexto { get; set; }
        [Column("QTD_OS")] public int qtdOs { get; set; }
        [Column("QTD_VEICULO")] public int qtdVeiculo { get; set; }
        [Column("QTD_EXTERNA")] public int qtdExterna { get; set; }
        [Column("QTD_REVISAO")] public int qtdRevisao { get; set; }
        [Column("QTD_GARANTIA")] public int qtdGarantia { get; set; }
        [Column("QTD_INTERNA")] public int qtdInterna { get; set; }
        [Column("QTD_MECANICA")] public int qtdMecanica { get; set; }
        [Column("QTD_FUNILARIA")] public int qtdFunilaria { get; set; }
        [Column("QTD_PINTURA")] public int qtdPintura { get; set; }
        [Column("QTD_SERVICO_RAPIDO")] public int qtdServicoRapido { get; set; }
        [Column("QTD_REVISAO_GRATUITA")] public int qtdRevisaoGratuita { get; set; }
        [Column("QTD_OUTROS")] public int qtdOutros { get; set; }
        [Column("_ORDEMLINHA")] public string _Ordemlinha { get; set; }
        /// <summary>
        /// The numeric code sits beside nomeConsultor, just as mecanico sits beside nomeMecanico.
        /// </summary>
        [Column("CONSULTOR")] public int consultor { get; set; }
        [Column("NOME_CONSULTOR")] public string nomeConsultor { get; set; }
        [Column("MECANICO")] public int mecanico { get; set; }
        [Column("NOME_MECANICO")] public string nomeMecanico { get; set; }
    }

    public class FiltrosOficinaControleDePassagens
    {
        public bool considerarVendasInternas { get; set; }
        /// <summary>
        /// Plain ints with no values listed here; the meaning of each number is set by whatever
        /// reads them.
        /// </summary>
        public int considerar { get; set; }
        public int quebra { get; set; }
    }

    public class GravaFiltrosOficinaControleDePassagens : GerencialFiltroPadraoModel
    {
        /// <summary>
        /// Null by default, like the other wrapper.
        /// </summary>
        public FiltrosOficinaControleDePassagens oficinaControleDePassagens { get; set; }
    }
}
