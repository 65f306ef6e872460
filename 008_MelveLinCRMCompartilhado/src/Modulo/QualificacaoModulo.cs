/*
 * Loads, checks and saves the qualification data of a sales contact. ObterDadosQualificacao reads
 * the latest qualification comment, picks a contact form, reads the contact and interest fields,
 * attaches the choice lists, and turns empty values into sentinel codes. ValidaDadosQualificacao
 * reloads that same normalized data. It rejects a submission identical to it, then checks the
 * required fields and how the trade-in evaluation relates to the refusal reason, collecting
 * messages in an ExceptionList. AtualizaDadosQualificacao writes the fields back, then records a
 * providence and a realized activity linked to it, both tagged with the qualification activity
 * code.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    /// <summary>
    /// Derives from BaseModulo; the campaign count below uses the inherited DbContext, while the
    /// other queries go through Conexao.GetInstance().
    /// </summary>
    public class QualificacaoModulo : BaseModulo
    {
        /// <summary>
        /// Activity code used to filter the stored comment and to tag new providences and
        /// activities; the providence query in ObterDadosQualificacao repeats the same code as a
        /// literal, so both must change together.
        /// </summary>
        private const string ATIVIDADE = "QUA";
        /// <summary>
        /// Builds the qualification view for one contact. The contact form is worked out before the
        /// main query but is only copied into the model inside the row loop. If the
        /// contact/interest join returns no row, the model stays a fresh instance, so FormaContato
        /// ends as -1 even when a previous providence held a value.
        /// </summary>
        public QualificacaoModel ObterDadosQualificacao(FiltroQualificacaoModel pFiltro)
        {
            CacFormaContatoModulo qCacFormaContatoModulo = new CacFormaContatoModulo();

            CacOrigemTrafegoModulo queryCacOrigemTrafegoModulo = new CacOrigemTrafegoModulo();
            GerMotivoModulo qGerMotivoModulo = new GerMotivoModulo();

            QualificacaoModel qQualificacaoModel = new QualificacaoModel();

            #region obter comentário mais recente

            var dtoFiltroAtividade = new CacAtividadeModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contato = pFiltro.Contato,
                Ficha = pFiltro.Ficha,
                Atividade = ATIVIDADE,
            };

            // Only the first returned row supplies the comment; which row comes first is decided
            // by GetCacAtividade. With no row, Comentario stays empty.
            var comentario = new CacAtividadeModulo().GetCacAtividade(dtoFiltroAtividade);

            string Comentario = string.Empty;
            if (comentario.Rows.Count > 0)
            {
                Comentario = comentario.Rows[0]["OBSERVACAO"].ToString();
            }

            #endregion

            // Counts campaign links for the ficha. The named placeholders are bound from the
            // matching properties of pFiltro, so renaming those properties breaks this query.
            var qSql = @"select count(0)
                          from TOY_CAMPANHA_CLIENTE
                          where EMPRESA = :Empresa
                          and REVENDA = :Revenda
                          and FICHA = :Ficha
                        ";

            // Any linked campaign row marks the contact as marketing; this flag changes which
            // contact forms and traffic origins are offered.
            bool IsMarketing = this.DbContext.ExecuteScalar<int>(qSql, pFiltro) > 0;

            List<CacFormaContatoModel> qCacFormaContatoModel = qCacFormaContatoModulo.SelecionarFormaDeContato(pFiltro.Empresa, true, true, true, "", false, true, IsMarketing);
            int FormaContato = 0;
            // A marketing contact whose form list has exactly two entries takes the second entry
            // as its form. For example, Count 2 with IsMarketing true gives list[1].formaContato.
            // Every other case falls back to the form of the last qualification providence.
            if (qCacFormaContatoModel.Count == 2 && IsMarketing)
            {
                FormaContato = qCacFormaContatoModel[1].formaContato;
            }
            #region Seleciona a Forma de Contato da última qualificação
            else
            {
                // Takes the form from the providence with the highest PROVIDENCIA number among
                // this contact's qualification rows. Unlike the campaign count, this query filters
                // by contact and not by ficha.
                qSql = @"  SELECT FORMA_CONTATO
                             FROM CAC_PROVIDENCIA
                            WHERE EMPRESA = " + pFiltro.Empresa + @"
                              AND REVENDA = " + pFiltro.Revenda + @"
                              AND CONTATO = " + pFiltro.Contato + @"
                              AND COD_ATIVIDADE = 'QUA'
                              AND PROVIDENCIA = (SELECT MAX(PROVIDENCIA)
                                                   FROM CAC_PROVIDENCIA
                                                  WHERE EMPRESA = " + pFiltro.Empresa + @"
                                                    AND REVENDA = " + pFiltro.Revenda + @"
                                                    AND CONTATO = " + pFiltro.Contato + @"
                                                    AND COD_ATIVIDADE = 'QUA') ";

                var dataView = Conexao.GetInstance().GetData(qSql);

                if (dataView.Tables[0].Rows.Count > 0)
                {
                    // With no earlier qualification, FormaContato stays 0 and is later turned into
                    // -1.
                    FormaContato = StringExtensionMethods.ToInt(dataView.Tables[0].Rows[0]["FORMA_CONTATO"].ToString());
                }
            }

            #endregion

            #region String Dados Gerais QUA

            // Joins the contact with its interest record on empresa, revenda and contato; the
            // columns read here are the ones AtualizaDadosQualificacao writes back.
            qSql = @"
                select CC.ORIGEM_TRAFEGO,
                    CI.TIPO_COMPRA,
                    CI.PRINCIPAL_USUARIO,
                    CI.MARCA_CLIENTE_ATUAL,
                    CI.MODELO_VEICULO_ATUAL,
                    CI.AVALIACAO_USADO,
                    CI.MOTIVO_COMPRA,
                    CI.LISTA_ATRIBUTOS,
                    CI.LISTA_TIPO_PGTO
                from CAC_CONTATO CC
                inner join CAC_INTERESSE CI on(CC.EMPRESA = CI.EMPRESA and
                                               CC.REVENDA = CI.REVENDA and
                                               CC.CONTATO = CI.CONTATO)
                where CC.EMPRESA = " + pFiltro.Empresa + @"
                    and CC.REVENDA = " + pFiltro.Revenda + @"
                    and CC.CONTATO = " + pFiltro.Contato;

            var dtQualificacao = Conexao.GetInstance().GetData(qSql).Tables[0];

            // Each row rebuilds the whole model, so if several rows match, the last one wins.
            foreach (DataRow dr in dtQualificacao.Rows)
            {
                // ORIGEM_TRAFEGO is converted twice: once as the selected value and once as an
                // argument to SelecionarOrigemTrafego, together with the marketing flag. DBNull
                // columns become empty strings through ToString.
                qQualificacaoModel = new QualificacaoModel
                {
                    FormaContato = FormaContato,
                    ListFormaContato = qCacFormaContatoModel,
                    OrigemTrafego = StringExtensionMethods.ToInt(dr["ORIGEM_TRAFEGO"].ToString()),
                    ListOrigemTrafego = queryCacOrigemTrafegoModulo.SelecionarOrigemTrafego(pFiltro.Empresa, false, true, -1, true, false, StringExtensionMethods.ToInt(dr["ORIGEM_TRAFEGO"].ToString()), IsMarketing),
                    TipoCompra = dr["TIPO_COMPRA"].ToString(),
                    ListTipoCompra = this.SelecionarTipoCompra(),
                    PrincipalUsuario = dr["PRINCIPAL_USUARIO"].ToString(),
                    ListPrincipalUsuario = this.SelecionarPrincipalUsuario(),
                    MarcaClienteAtual = StringExtensionMethods.ToInt(dr["MARCA_CLIENTE_ATUAL"].ToString()),
                    ListMarcaClienteAtual = new ToyAutomakerMarcasModulo().ObterMarcas(pFiltro.Empresa, pFiltro.Revenda, true),
                    ModeloVeiculoAtual = StringExtensionMethods.ToInt(dr["MODELO_VEICULO_ATUAL"].ToString()),
                    AvaliacaoUsado = dr["AVALIACAO_USADO"].ToString(),
                    ListAvaliacaoUsado = this.SelecionarAvaliacaoUsado(),
                    MotivoCompra = dr["MOTIVO_COMPRA"].ToString(),
                    ListMotivoCompra = qGerMotivoModulo.SelecionarMotivo(pFiltro.Empresa, pFiltro.Revenda, "3", true, false),
                    ListaAtributos = dr["LISTA_ATRIBUTOS"].ToString(),
                    ListaTipoPgto = dr["LISTA_TIPO_PGTO"].ToString(),
                    Comentario = Comentario,
                };

                // The model list depends on the brand, so it is loaded only when a brand is
                // stored; otherwise ListModeloVeiculoAtual is not assigned here.
                if (dr["MARCA_CLIENTE_ATUAL"].ToString() != "")
                {
                    qQualificacaoModel.ListModeloVeiculoAtual = new ToyAutomakerModelosModulo().ObterModelos(pFiltro.Empresa, pFiltro.Revenda, StringExtensionMethods.ToInt(dr["MARCA_CLIENTE_ATUAL"].ToString()), true);
                }
            }

            #endregion

            // From here on, empty values become sentinels. Numeric selections take -1. Empty
            // TipoCompra, PrincipalUsuario and AvaliacaoUsado take "0", the SELECIONE code of the
            // fixed lists. ValidaDadosQualificacao compares submissions against these normalized
            // values.
            if (qQualificacaoModel.FormaContato == 0)
            {
                qQualificacaoModel.FormaContato = -1;
            }

            if (qQualificacaoModel.OrigemTrafego == 0)
            {
                qQualificacaoModel.OrigemTrafego = -1;
            }

            if (String.IsNullOrEmpty(qQualificacaoModel.TipoCompra))
            {
                qQualificacaoModel.TipoCompra = "0";
            }

            if (String.IsNullOrEmpty(qQualificacaoModel.PrincipalUsuario))
            {
                qQualificacaoModel.PrincipalUsuario = "0";
            }

            // Null, zero and negative brands all collapse to -1. For example, a stored 0 is
            // returned as -1.
            if (qQualificacaoModel.MarcaClienteAtual == null)
            {
                qQualificacaoModel.MarcaClienteAtual = -1;
            }
            else
            {
                if (qQualificacaoModel.MarcaClienteAtual <= 0)
                {
                    qQualificacaoModel.MarcaClienteAtual = -1;
                }
            }

            // Same collapse for the model: null or a value of 0 or less becomes -1.
            if (qQualificacaoModel.ModeloVeiculoAtual == null)
            {
                qQualificacaoModel.ModeloVeiculoAtual = -1;
            }
            else
            {
                if (qQualificacaoModel.ModeloVeiculoAtual <= 0)
                {
                    qQualificacaoModel.ModeloVeiculoAtual = -1;
                }
            }

            if (String.IsNullOrEmpty(qQualificacaoModel.AvaliacaoUsado))
            {
                qQualificacaoModel.AvaliacaoUsado = "0";
            }

            if (String.IsNullOrEmpty(qQualificacaoModel.MotivoCompra))
            {
                // An empty reason becomes "-1", which ValidaDadosQualificacao converts to -1 and
                // treats as not filled.
                qQualificacaoModel.MotivoCompra = "-1";
            }
            return qQualificacaoModel;
        }
        /// <summary>
        /// Fixed evaluation choices. Code 0 is the placeholder that validation rejects, and code 2
        /// (refused) is the only one that requires a reason.
        /// </summary>
        public List<AvaliacaoUsadoModel> SelecionarAvaliacaoUsado()
        {
            List<AvaliacaoUsadoModel> qList = new List<AvaliacaoUsadoModel>
            {
                new AvaliacaoUsadoModel
                {
                    Avaliacao=0,
                    DesAvaliacao="SELECIONE",
                },
                new AvaliacaoUsadoModel
                {
                    Avaliacao=1,
                    DesAvaliacao="ACEITA",
                },
                new AvaliacaoUsadoModel
                {
                    Avaliacao=2,
                    DesAvaliacao="NÃO ACEITA",
                },

            };

            return qList;
        }
        /// <summary>
        /// Fixed main-user choices. Code 0 is the placeholder; validation requires a value above 0.
        /// </summary>
        public List<PrincipalUsuarioModel> SelecionarPrincipalUsuario()
        {
            List<PrincipalUsuarioModel> qList = new List<PrincipalUsuarioModel>
            {
                new PrincipalUsuarioModel
                {
                    PrincipalUsuario=0,
                    DesPrincipalUsuario="SELECIONE",
                },
                new PrincipalUsuarioModel
                {
                    PrincipalUsuario=1,
                    DesPrincipalUsuario="DONO",
                },new PrincipalUsuarioModel
                {
                    PrincipalUsuario=2,
                    DesPrincipalUsuario="CÔNJUGE",
                },new PrincipalUsuarioModel
                {
                    PrincipalUsuario=3,
                    DesPrincipalUsuario="FILHO",
                },new PrincipalUsuarioModel
                {
                    PrincipalUsuario=4,
                    DesPrincipalUsuario="EMPRESA",
                },

            };

            return qList;
        }
        /// <summary>
        /// Fixed purchase types. Code 3 (trade) makes validation require both the current brand and
        /// the current model.
        /// </summary>
        public List<TipoCompraModel> SelecionarTipoCompra()
        {
            List<TipoCompraModel> qList = new List<TipoCompraModel>
            {
                new TipoCompraModel
                {
                    TipoCompra=0,
                    DesTipoCompra="SELECIONE",
                },
                new TipoCompraModel
                {
                    TipoCompra=1,
                    DesTipoCompra="PRIMEIRO VEÍCULO",
                },new TipoCompraModel
                {
                    TipoCompra=2,
                    DesTipoCompra="VEÍCULO ADICIONAL",
                },new TipoCompraModel
                {
                    TipoCompra=3,
                    DesTipoCompra="TROCA DE VEÍCULO",
                },
            };

            return qList;
        }
        /// <summary>
        /// Compares the submission with freshly loaded, normalized data; the string fields are
        /// converted with ToInt first. For example, an empty stored TIPO_COMPRA becomes "0" and
        /// then 0, so a submitted 0 counts as unchanged.
        /// </summary>
        public void ValidaDadosQualificacao(AtualizaQualificacaoModel Filtro)
        {
            var Exception = new ExceptionList();
            var Qualificacao = ObterDadosQualificacao(new FiltroQualificacaoModel(Filtro.Contato, Filtro.Ficha, Filtro.Empresa, Filtro.Revenda));
            if (Filtro.FormaContato == Qualificacao.FormaContato
                && Filtro.OrigemTrafego == Qualificacao.OrigemTrafego
                && Filtro.TipoCompra == StringExtensionMethods.ToInt(Qualificacao.TipoCompra)
                && Filtro.PrincipalUsuario == StringExtensionMethods.ToInt(Qualificacao.PrincipalUsuario)
                && Filtro.MarcaClienteAtual == Qualificacao.MarcaClienteAtual
                && Filtro.ModeloVeiculoAtual == Qualificacao.ModeloVeiculoAtual
                && Filtro.AvaliacaoUsado == StringExtensionMethods.ToInt(Qualificacao.AvaliacaoUsado)
                && Filtro.MotivoCompra == StringExtensionMethods.ToInt(Qualificacao.MotivoCompra)
                && Filtro.ListaAtributos == Qualificacao.ListaAtributos
                && Filtro.ListaTipoPgto == Qualificacao.ListaTipoPgto
                && Filtro.Comentario == Qualificacao.Comentario)
            {
                // When nothing changed, this is the only message added; none of the field checks
                // below run.
                Exception.AddMessage("Agenda não considerada, pois nenhum dado foi alterado.");
            }
            else
            {
                if (Filtro.FormaContato <= 0)
                {
                    Exception.AddMessage("Forma de contato não informada.");
                }
                if (Filtro.OrigemTrafego <= 0)
                {
                    Exception.AddMessage("Mídia de atração não informada.");
                }
                if (Filtro.PrincipalUsuario <= 0)
                {
                    Exception.AddMessage("Principal usuário não informado.");
                }
                // A missing purchase type skips the trade check. Example: TipoCompra 3 with brand
                // 5 and model -1 fails the check below.
                if (Filtro.TipoCompra <= 0)
                {
                    Exception.AddMessage("Tipo Compra não informado.");
                }
                else if (Filtro.TipoCompra == 3 && !(Filtro.MarcaClienteAtual > 0 && Filtro.ModeloVeiculoAtual > 0))
                {
                    Exception.AddMessage("Para Tipo de compra Troca, informar a marca e o modelo do veículo atual");
                }
                // A null evaluation leads to the refusal-reason message in the else branch below.
                if (Filtro.AvaliacaoUsado != null)
                {
                    if (Filtro.AvaliacaoUsado == 0)
                    {
                        Exception.AddMessage("Selecione se a avaliação foi aceita ou não.");
                    }
                    else if (Filtro.AvaliacaoUsado == 2)
                    {
                        if (Filtro.MotivoCompra == null)
                        {
                            Exception.AddMessage("Preencher motivo da recusa da avaliação.");
                        }
                        else if (Filtro.MotivoCompra <= 0)
                        {
                            Exception.AddMessage("Preencher motivo da recusa da avaliação.");
                        }
                    }
                    else
                    {
                        // Any other evaluation value, such as 1, must not carry a positive reason.
                        if (Filtro.MotivoCompra != null && Filtro.MotivoCompra > 0)
                        {
                            Exception.AddMessage("Motivo de recusa preenchido para aceite de avaliação.");
                        }
                    }
                }
                else
                {
                    Exception.AddMessage("Preencher motivo da recusa da avaliação.");
                }
            }
            // Runs on every path; the messages collected above are handed to the ExceptionList
            // here.
            Exception.RaiseException();
        }
        /// <summary>
        /// Writes the submission as given and runs no checks of its own. The named placeholders
        /// bind to properties of AtualizaQualificacaoModel. The order matters: the providence must
        /// be created before the activity, because the activity stores the providence number.
        /// </summary>
        public void AtualizaDadosQualificacao(AtualizaQualificacaoModel pFiltro)
        {
            var qSql = @" update CAC_CONTATO set ORIGEM_TRAFEGO = :OrigemTrafego
                   where EMPRESA = :Empresa
                   and REVENDA = :Revenda
                   and CONTATO = :Contato";
            // Only ORIGEM_TRAFEGO lives on the contact; the remaining fields go to the interest
            // record in the next statement.
            Conexao.GetInstance().Execute(qSql, pFiltro);
            qSql = @" update CAC_INTERESSE set TIPO_COMPRA = :TipoCompra,
                           PRINCIPAL_USUARIO = :PrincipalUsuario,
                           MARCA_CLIENTE_ATUAL = :MarcaClienteAtual,
                           MODELO_VEICULO_ATUAL = :ModeloVeiculoAtual,
                           AVALIACAO_USADO = :AvaliacaoUsado,
                           MOTIVO_COMPRA = :MotivoCompra,
                           LISTA_ATRIBUTOS = :ListaAtributos,
                           LISTA_TIPO_PGTO = :ListaTipoPgto
                   where EMPRESA = :Empresa
                   and REVENDA = :Revenda
                   and CONTATO = :Contato";
            Conexao.GetInstance().Execute(qSql, pFiltro);

            CacProvidenciaModulo qCacProvidenciaModulo = new CacProvidenciaModulo();

            // The returned providence number links the activity below. This new row has the
            // highest PROVIDENCIA, so ObterDadosQualificacao will read its FormaContato next time.
            int providencia = qCacProvidenciaModulo.IncluirProvidencia(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, pFiltro.Usuario, -1, pFiltro.FormaContato, pFiltro.FormaContato, "Qualificação atualizada", null, -1, false, ATIVIDADE, "S", "N", "M", null, null, null);

            // Recorded as done at the current time, with no scheduled date. Observacao holds the
            // comment that ObterDadosQualificacao later reads back as Comentario.
            CacAtividadeModel qCacAtividadeModel = new CacAtividadeModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contato = pFiltro.Contato,
                Ficha = pFiltro.Ficha,
                Atividade = ATIVIDADE,
                Status = "R",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = null,
                DtaContatoRealizado = DateTime.Now,
                Observacao = pFiltro.Comentario,
                Integrado = "N",
                Providencia = providencia,
            };

            CacAtividadeModulo qCacAtividadeModulo = new CacAtividadeModulo();
            qCacAtividadeModulo.PostCacAtividade(qCacAtividadeModel);
        }
    }
}
