/*
 * Manages LIB activity entries and release data for one Ficha, identified by Empresa, Revenda,
 * Contato and Ficha. The four-argument constructor sets these values; the other constructors leave
 * them at 0, so SetarVariaveis has to run before Obter, Atualiza or Inclui. Obter builds a
 * LiberacaoModel from the stored LIB comment, the contact's payments, the financial approval value
 * and the used-vehicle documentation. Atualiza validates its input, saves the documentation,
 * derives the activity status, creates a providence and posts a LIB activity. Inclui only posts a
 * "P" activity inside the caller's transaction.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public class LiberacaoModulo : Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Created from this module's DbContext, so the activity reads and posts below share that
        /// context.
        /// </summary>
        private readonly CacAtividadeModulo cacAtividadeModulo;
        private const string Atividade = "LIB";

        /// <summary>
        /// Passes a null context on to the base constructor.
        /// </summary>
        public LiberacaoModulo() : this(null)
        {
        }

        public LiberacaoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            cacAtividadeModulo = new CacAtividadeModulo(this.DbContext);
        }
        
        public LiberacaoModulo(int Empresa, int Revenda, long Contato, long Ficha, IMelveLinDbContext _dbContext = null):base(_dbContext) 
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
            this.Contato = Contato;
            this.Ficha = Ficha;
            cacAtividadeModulo = new CacAtividadeModulo(this.DbContext);

        }

        public int Empresa { get; private set; }
        public int Revenda { get; private set; }
        public long Contato { get; private set; }
        public long Ficha { get; private set; }

        /// <summary>
        /// Lets one instance be pointed at another Ficha; the stored identifiers are not checked.
        /// </summary>
        public void SetarVariaveis(int Empresa, int Revenda, long Contato, long Ficha)
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
            this.Contato = Contato;
            this.Ficha = Ficha;
        }

        public LiberacaoModel Obter()
        {
            string Comentario = string.Empty;
            DataTable dtAtividade = cacAtividadeModulo.GetCacAtividade(new CacAtividadeModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                Ficha = Ficha,
                Atividade = Atividade
            });
            // With no rows Comentario stays empty; when there are several rows, only the first one
            // is read.
            if(dtAtividade.Rows.Count > 0)
            {
                Comentario = dtAtividade.Rows[0]["OBSERVACAO"].ToString();
            }

            // Payments are looked up by Contato alone, on a module built with 0 for its last two
            // arguments.
            List<ListaPagamentoModel> listapagamentos = new ListaVeiPagamentoModulo(Empresa,Revenda,0,0).ObterPorContato(Contato);
            List<PagamentosCliente> pagamentos = new List<PagamentosCliente>();
            listapagamentos.ForEach(x => {
                // Situacao "A" becomes ConferidoAberto "C"; any other value, null included,
                // becomes "A".
                pagamentos.Add(new PagamentosCliente()
                {
                    Valor = x.ValPagamento,
                    Numero = x.NumeroPagamento,
                    Descricao = x.DesCondicao,
                    DtaRecebimento = x.DtaPagamento,
                    ConferidoAberto = x.Situacao == "A" ? "C" : "A"
                });
            });

            // Financial approval and documentation each come from a fresh module call, made when
            // Obter runs.
            return new LiberacaoModel()
            {
                LiberacaoFinanceiro = new VeiNegociacaoModulo().AprFinanceiraProposta(Empresa, Revenda, Contato),
                DocumentacaoUsado = new CacFichaModulo().ObterDocumentacaoUsado(Empresa, Revenda, Ficha),
                Comentario = Comentario,
                Pagamentos = pagamentos
            };
        }

        public void Atualiza(string DocumentacaoUsado, string Observacao, int FormaContato, int CodigoUsuario)
        {
            // Checked before any write, so a Ficha with a return invoice keeps its documentation
            // unchanged.
            if (new VeiPropostaModulo().PropostaComNfDevolucaoPelaFicha(Empresa, Revenda, Ficha))
            {
                throw new BeltaroParametrosRequestInvalidos("Ficha possui nota fiscal de devolução.");
            }

            if (String.IsNullOrEmpty(DocumentacaoUsado))
            {
                throw new BeltaroParametrosRequestInvalidos("Documentação do usado na troca não informado.");
            }

            // Saved before the status is derived, and the documentation is not read back.
            new CacFichaModulo().AtualizaDocumentacaoUsado(Empresa, Revenda, Ficha, DocumentacaoUsado);

            // Example: approval "C" with documentation "N" gives "R", documentation "S" gives "P",
            // and any approval other than "C" gives "P".
            string LiberacaoFinanceiro = new VeiNegociacaoModulo().AprFinanceiraProposta(Empresa, Revenda, Contato);
            string StatusCacAtividade = "P";
            if (LiberacaoFinanceiro == "C")
            {
                if (DocumentacaoUsado == "C" || DocumentacaoUsado == "N")
                {
                    StatusCacAtividade = "R";
                }
            }

            // A providence is created on every call with a fixed comment; the caller's Observacao
            // goes only into the activity.
            int CodigoProvidencia = new CacProvidenciaModulo().IncluirProvidencia(Empresa, Revenda, Contato, CodigoUsuario, -1, FormaContato, FormaContato, "Liberação realizada", null, -1, false, Atividade);

            // Both contact dates are null here, unlike in the follow-up activities.
            CacAtividadeModel atividade = new CacAtividadeModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                Ficha = Ficha,
                Atividade = Atividade,
                Status = StatusCacAtividade,
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = null,
                DtaContatoRealizado = null,
                Observacao = Observacao,
                Integrado = "S",
                Providencia = CodigoProvidencia
            };


            cacAtividadeModulo.PostCacAtividade(atividade);
        }

        /// <summary>
        /// Skips validation and the providence; the transaction goes to PostCacAtividade, so the
        /// row is written as part of the caller's work.
        /// </summary>
        public void Inclui(DateTime DtaContatoAgendado, string Observacao, IDbTransaction transaction)
        {
            CacAtividadeModel atividade = new CacAtividadeModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                Ficha = Ficha,
                Atividade = Atividade,
                Status = "P",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = DtaContatoAgendado,
                DtaContatoRealizado = null,
                Observacao = Observacao,
                Integrado = "S",
                Providencia = null
            };

            cacAtividadeModulo.PostCacAtividade(atividade, transaction: transaction);
        }
    }
}
