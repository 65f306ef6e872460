/*
 * Reads and updates the "EMP" plate-registration activity of a single empresa, revenda, contato
 * and ficha, which the object holds in its properties. The properties are set either by the full
 * constructor or by SetarVariaveis before Obter or Atualiza is called. Obter turns the current
 * activity into display text plus its date. Atualiza uses that text and date to write a
 * providência, then posts a new activity linked to it, optionally inside a caller's transaction.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System;
using System.Data;
using CRM_Providencia = MelveLin.CRM.Modulo.CacProvidenciaModulo;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public class PrevisaoEmplacamentoModulo : BaseModulo
    {
        private const string Atividade = "EMP";
        /// <summary>
        /// Built on the same DbContext as this module, so activity reads and writes share its
        /// connection.
        /// </summary>
        private readonly MelveLin.CRM.Modulo.CacAtividadeModulo cacAtividadeModulo;
        public int Empresa       { get; private set; }
        public int Revenda       { get; private set; }
        public long Contato      { get; private set; }
        public long Ficha        { get; private set; }        

        public PrevisaoEmplacamentoModulo(int Empresa, int Revenda, long Contato, long Ficha, IMelveLinDbContext _dbContext = null) : base(_dbContext)
        {
            this.Empresa    = Empresa;
            this.Revenda    = Revenda;
            this.Contato    = Contato;
            this.Ficha      = Ficha;

            this.cacAtividadeModulo = new MelveLin.CRM.Modulo.CacAtividadeModulo(DbContext);
        }

        /// <summary>
        /// Leaves Empresa, Revenda, Contato and Ficha at zero until SetarVariaveis is called.
        /// </summary>
        public PrevisaoEmplacamentoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            this.cacAtividadeModulo = new MelveLin.CRM.Modulo.CacAtividadeModulo(DbContext);
        }

        public void SetarVariaveis(int Empresa, int Revenda, long Contato, long Ficha)
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
            this.Contato = Contato;
            this.Ficha = Ficha;
        }

        /// <summary>
        /// Only the first returned row is read. The text is formatted "dd/MM/yyyy HH:mm", and the
        /// date is parsed separately from the same column.
        /// </summary>
        public PrevisaoEmplacamentoModel Obter(bool ObsParaFicha = false)
        {
            DateTime? dataEmplacamento = null;
            DataTable dt = this.cacAtividadeModulo.GetCacAtividade(new CacAtividadeModel
            {
                Empresa = this.Empresa,
                Revenda = this.Revenda,
                Contato = this.Contato,
                Ficha = this.Ficha,
                Atividade = PrevisaoEmplacamentoModulo.Atividade
            });
            // These defaults are returned with a null date when no EMP activity exists.
            string item = "Não existe agenda para emplacamento.";
            if (ObsParaFicha)
            {
                item = "Sem previsão de emplacamento";
            }
            if (dt.Rows.Count > 0)
            {
                // Ficha mode uses the realized date for status "R" and the scheduled date
                // otherwise, each with its own prefix.
                if (ObsParaFicha)
                {
                    if (dt.Rows[0]["STATUS"].ToString() == "R")
                    {
                        item = "Emplacamento: " + dt.Rows[0]["DTA_CONTATO_REALIZADO"].ToString().ToDateTime().ToString("dd/MM/yyyy HH:mm");
                        dataEmplacamento = System.Convert.ToDateTime(dt.Rows[0]["DTA_CONTATO_REALIZADO"].ToString());
                    }
                    else
                    {
                        item = "Previsão de emplacamento: " + dt.Rows[0]["DTA_CONTATO_AGENDADO"].ToString().ToDateTime().ToString("dd/MM/yyyy HH:mm");
                        dataEmplacamento = System.Convert.ToDateTime(dt.Rows[0]["DTA_CONTATO_AGENDADO"].ToString());
                    }
                }
                else if (!(dt.Rows[0]["STATUS"].ToString() == "R"))
                {
                    item = dt.Rows[0]["DTA_CONTATO_AGENDADO"].ToString().ToDateTime().ToString("dd/MM/yyyy HH:mm");
                    dataEmplacamento = System.Convert.ToDateTime(dt.Rows[0]["DTA_CONTATO_AGENDADO"].ToString());
                }
            }
            
            return new PrevisaoEmplacamentoModel
            {
                DataEmplacamento = item,
                DataEmplacamentoDate = dataEmplacamento
            };
        }

        public void Atualiza(int Operacao, DateTime? DataOperacao, int FormaContato = 0, int CodigoUsuario = 0, IDbTransaction transaction = null)
        {
            // A contact form of 0 falls back to 3.
            FormaContato = FormaContato == 0 ? 3 : FormaContato;
            // Rejects the update when a proposal of the ficha has a return invoice; nothing is
            // written in that case.
            if (new VeiPropostaModulo().PropostaComNfDevolucaoPelaFicha(Empresa, Revenda, Ficha))
            {
                throw new BeltaroParametrosRequestInvalidos("Ficha possui nota fiscal de devolução.");
            }
            // Operacao 0 means scheduled ("P"); any other value means realized ("R"), but only 1
            // fills DtaContatoRealizado.
            string Status = Operacao == 0 ? "P" : "R";
            string Observacao = "Emplacamento " + (Operacao == 0 ? "agendado" : "realizado") + ".";
            // Read before posting, so it still holds the previous date for the change message.
            var Atual = Obter(ObsParaFicha: true);
            string ObservacaoProvidencia = Observacao;
            // When a previous date exists, the scheduling providência states the old and new
            // date-times. A null DataOperacao shows as DateTime.MinValue in that message.
            if (Atual.DataEmplacamentoDate.HasValue)
                ObservacaoProvidencia = $"Alterou a data de previsão de {Atual.DataEmplacamentoDate.Value.ToString("dd/MM/yyyy HH:mm:00")} para {DataOperacao.GetValueOrDefault().ToString("dd/MM/yyyy HH:mm:00")} ";
            CacAtividadeModel modelAtividade = new CacAtividadeModel
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                Ficha = Ficha,
                Atividade = PrevisaoEmplacamentoModulo.Atividade,
                Status = Status,
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = (Operacao == 0 ? DataOperacao : null),
                DtaContatoRealizado = (Operacao == 1 ? DataOperacao : null),
                Observacao = Observacao,
                Integrado = "N"
            };
            // The providência is created first in the caller's transaction because its number goes
            // into modelAtividade.Providencia. The change message is used only when scheduling.
            int providencia = new CRM_Providencia(DbContext, transaction).IncluirProvidencia(Empresa, Revenda, Contato, CodigoUsuario, -1, FormaContato, FormaContato, Operacao == 0 ? ObservacaoProvidencia : Observacao, null, -1, false, Atividade, "S", "N", "M");
            modelAtividade.Providencia = providencia;
            this.cacAtividadeModulo.PostCacAtividade(modelAtividade, false, false, transaction);
            
        }
    }
}
