using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using Newtonsoft.Json;
using System;
using System.Net.Http;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoCapaModulo : BaseModulo, IFatMovimentoCapaModulo
    {
        #region :: Atributos ::
        /// <summary>
        /// Messages shown when a required header field is missing: company, branch, transaction
        /// type, invoice number, invoice series or counter.
        /// </summary>
        private const string strEmpresa = "Nenhuma empresa informada!";
        private const string strRevenda = "Nenhuma revenda informada!";
        private const string strTipoTransacao = "Nenhum tipo de transação informado!";
        private const string strNumeroNotaFiscal = "Nenhum número nota fiscal informado!";
        private const string strSerieNotaFiscal = "Nenhuma serie nota fiscal informada!";
        private const string strContador = "Nenhum contador informado!";
        /// <summary>
        /// A label, not a missing-field message.
        /// </summary>
        private const string strSerie = "Série";
        #endregion

        /// <summary>
        /// The parameterless constructor passes null to the one-argument overload, so all setup
        /// happens in that overload and a null argument must be valid there.
        /// </summary>
        public FatMovimentoCapaModulo() : this(null)
        {
        }

        public FatMovimentoCapaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Start of the reads of one header row into FatMovimentoCapaDadosModel; the callers add the WHERE.
        /// </summary>
        private const string SelectFatMovimentoCapa = "SELECT * FROM FAT_MOVIMENTO_CAPA";
    }
}
