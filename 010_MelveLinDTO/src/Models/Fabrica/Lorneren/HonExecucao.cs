/*
 * Holds the values for one settlement run as plain settable properties with no logic. The outer
 * object carries the keys and the payment date. Each nested part is its own class, reached through
 * its own property, so callers can fill the parts step by step in any order.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    /// <summary>
    /// Values gathered while one warranty movement is settled: the title, its payment, the cross
    /// reference and the cash/bank and accounting integration types. The parts start as new
    /// objects, so they can be filled at once.
    /// </summary>
    public class HonExecucao
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Operacao { get; set; }
        /// <summary>
        /// This date is non-nullable, so an unset payment date reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime DataPagamento { get; set; }
        public HonExecucaoTitulo Titulo { get; set; } = new HonExecucaoTitulo();
        public HonExecucaoTituloPagamento TituloPagamento { get; set; } = new HonExecucaoTituloPagamento();
        public HonExecucaoReferenciaCruzada ReferenciaCruzada { get; set; } = new HonExecucaoReferenciaCruzada();
        public HonExecucaoContabilidade Contabilidade { get; set; } = new HonExecucaoContabilidade();
        public HonExecucaoCaixaBanco CaixaBanco { get; set; } = new HonExecucaoCaixaBanco();
    }

    /// <summary>
    /// These are the title's own Empresa and Revenda. They are separate from the outer ones and are
    /// never copied from them here.
    /// </summary>
    public class HonExecucaoTitulo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public int Cliente { get; set; }
        public string Tipo { get; set; }
        public int Caixa { get; set; }
        public int Banco { get; set; }
        /// <summary>
        /// This Operacao is a long, while HonExecucao.Operacao is an int, so moving this value
        /// outward needs an explicit cast.
        /// </summary>
        public long Operacao { get; set; }
        public int Origem { get; set; }
        /// <summary>
        /// ValTitulo is a decimal, so amounts keep exact base-10 cents without floating-point
        /// rounding.
        /// </summary>
        public decimal ValTitulo { get; set; }
    }

    public class HonExecucaoTituloPagamento
    {
        public int OperacaoPagamento { get; set; }
        public int NroPagamento { get; set; }
    }

    public class HonExecucaoReferenciaCruzada
    {
        public long RefCruzada { get; set; }
        public string OperacaoRefCruzada { get; set; }
        public string TipoCobranca { get; set; }
        public string PagarReceber { get; set; }
    }

    public class HonExecucaoContabilidade
    {
        public string TipoIntegracao { get; set; }
        public string Identificador { get; set; }
        public int LancamentoInicial { get; set; }
        public int LancamentoOrigem { get; set; }
    }

    /// <summary>
    /// This class has its own TipoIntegracao, kept apart from the one in HonExecucaoContabilidade.
    /// </summary>
    public class HonExecucaoCaixaBanco
    {
        public string TipoIntegracao { get; set; }
    }
}
