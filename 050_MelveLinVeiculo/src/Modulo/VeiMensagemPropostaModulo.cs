/*
 * Records that a message was sent about a vehicle proposal by inserting into
 * VEI_MENSAGEM_PROPOSTA. The constructor used decides how SQL runs: with a database context,
 * inserts go through DbContext inside the optional transaction, and with the parameterless
 * constructor they go through Conexao.GetInstance(). GravaMensagem first creates the general
 * message through GerMensagemModulo and then, when a proposal number is given, links it to the
 * proposal using the date that call returns.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Infra.Interfaces;

using System;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiMensagemPropostaModulo : BaseModulo
    {
        #region Propriedades 
        /// <summary>
        /// Set only by the constructors, and decides whether PostVeiMensagemProposta uses DbContext
        /// or the Conexao singleton.
        /// </summary>
        private bool UsaBaseModulo { get; set; }
        /// <summary>
        /// Optional transaction handed to GerMensagemModulo in GravaMensagem and used for the
        /// insert here, so both writes can run in the same transaction.
        /// </summary>
        private IDbTransaction DbContextTransacao { get; set; }

        #endregion

        #region Construtores 
        public VeiMensagemPropostaModulo()
        {
            UsaBaseModulo = false;
        }

        public VeiMensagemPropostaModulo(IMelveLinDbContext _dbContext, IDbTransaction dbContextTransacao = null) : base(_dbContext)
        {
            UsaBaseModulo = true;
            DbContextTransacao = dbContextTransacao;
        }
        #endregion
        /// <summary>
        /// Insere nova Mensagem na tabela VEI_MENSAGEM_PROPOSTA
        /// </summary>
        /// <param name="Obj"></param>
        public void PostVeiMensagemProposta(VeiMensagemPropostaModel Obj)
        {
            // Any failure is rethrown as a plain Exception whose message puts the table name
            // before the original message; the original exception is not attached as the inner
            // exception.
            try
            {
                string sql = @"Insert into VEI_MENSAGEM_PROPOSTA ( EMPRESA,  REVENDA,  PROPOSTA,  DTA_MENSAGEM,  USUARIO_ORIGEM, USUARIO_DESTINO)
                                                          values (:Empresa, :Revenda, :Proposta, :DtaMensagem,  :UsuarioOrigem, :UsuarioDestino)";

                if (UsaBaseModulo)
                {
                    DbContext.Execute(sql, Obj, DbContextTransacao);
                }
                else
                {
                    // Path taken after the parameterless constructor; no transaction is passed
                    // here.
                    Conexao.GetInstance().ManipulasiData<VeiMensagemPropostaModel>(sql, Obj);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao gravar mensagem (VEI_MENSAGEM_PROPOSTA). " + e.Message);
            }
        }

        /// <summary>
        /// Creates the general message first and links it to the proposal only when MensProposta is
        /// positive; a proposal number of zero or less writes just the general message.
        /// </summary>
        public void GravaMensagem(int empresa, int MensRevenda, int MensUsuarioOrigem, int MensUsuarioDestino, string MensAssunto, string MensMensagem, int MensProposta)
        {
            DateTime vDtaMensagem = System.DateTime.Now;
            // The date returned by PostGerMensagem replaces the local timestamp, and the proposal
            // link stores that returned value as DtaMensagem.
            vDtaMensagem = new GerMensagemModulo(DbContext, DbContextTransacao).PostGerMensagem(
                                        new GerMensagemModel
                                        {
                                            DtaMensagem = vDtaMensagem,
                                            UsuarioOrigem = MensUsuarioOrigem,
                                            UsuarioDestino = MensUsuarioDestino,
                                            Assunto = MensAssunto,
                                            Mensagem = MensMensagem,
                                            Situacao = 'N'
                                        });

            if (MensProposta > 0)
            {
                PostVeiMensagemProposta(new VeiMensagemPropostaModel()
                {
                    Empresa = empresa,
                    Revenda = MensRevenda,
                    Proposta = MensProposta,
                    DtaMensagem = vDtaMensagem,
                    UsuarioOrigem = MensUsuarioOrigem,
                    UsuarioDestino = MensUsuarioDestino
                });
            }
        }
    }
}
