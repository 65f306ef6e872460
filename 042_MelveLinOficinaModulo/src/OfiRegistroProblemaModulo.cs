using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Modulo pra manipular informações de OfiRegistroProblema.
    /// </summary>
    public class OfiRegistroProblemaModulo : BaseModulo
    {
        /// <summary>
        /// Audit writer used by delete and by the update path of the diagnosis save.
        /// </summary>
        FuncoesGerais funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Busca ofiRegistroProblema por alguns filtros informados.
        /// </summary>
        /// <param name="dadosOrigem">Request contendo os parâmetros de buca de OfiRegistroProblema.</param>
        /// <returns>Retorna o modelo OfiRegistroProblemaModel</returns>
        public List<OfiRegistroProblemaModel> GetOfiRegistroProblema(ConsultaOfiRegistroProblema dadosOrigem)
        {
            // The aliases match the OfiRegistroProblemaModel property names so the mapper fills
            // the model by name.
            string qry = @"Select EMPRESA as Empresa, PROBLEMA as Problema, DES_PROBLEMA as DesProblema ,LOCALIZACAO as Localizacao, MODELO_SERVICO as ModeloServico, KIT as Kit, SITUACAO as Situacao  from OFI_REGISTRO_PROBLEMA " +
                       " where EMPRESA = :Empresa ";

            if (dadosOrigem.Codigo.HasValue)
            {
                qry = qry + " and PROBLEMA = :Codigo ";
            }

            // The description gets "%" appended further down, so this is a starts-with match.
            if (!String.IsNullOrEmpty(dadosOrigem.Descricao))
            {
                qry = qry + " and DES_PROBLEMA like :Descricao ";
            }

            if (dadosOrigem.Localizacao.HasValue)
            {
                qry = qry + " and LOCALIZACAO = :Localizacao ";
            }

            if (!String.IsNullOrEmpty(dadosOrigem.ModeloServico))
            {
                qry = qry + " and MODELO_SERVICO = :ModeloServico ";
            }

            // Situacao 0 keeps rows that are not 'C', including those with SITUACAO null. Situacao
            // 1 keeps only 'C'. Any other value adds no filter.
            if (dadosOrigem.Situacao.HasValue)
            {
                if (dadosOrigem.Situacao == 0)
                {
                    qry = qry + " and (SITUACAO <> 'C' or SITUACAO is null) ";
                }
                else if (dadosOrigem.Situacao == 1)
                {
                    qry = qry + " and SITUACAO = 'C' ";
                }
            }

            qry = qry + " order by PROBLEMA";

            // Descricao always gets "%" appended, but that parameter is referenced only when a
            // description was given.
            var parametros = new
            {
                dadosOrigem.Empresa,
                dadosOrigem.Codigo,
                dadosOrigem.Localizacao,
                Descricao = dadosOrigem.Descricao + "%",
                dadosOrigem.ModeloServico
            };

            var retorno = DbContext
                .ObterLista<OfiRegistroProblemaModel>(qry, parametros
        );
            // An empty result is reported as an exception with code 412, never as an empty list.
            if (retorno == null || retorno.Count == 0)
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", null, 412);

            return retorno;
        }

        /// <summary>
        /// Busca um único registro ofiRegistroProblema por alguns filtros informados.
        /// </summary>
        /// <param name="dadosOrigem">Request contendo os parâmetros de buca de OfiRegistroProblema.</param>
        /// <returns>Retorna o modelo OfiRegistroProblemaModel</returns>
        public OfiRegistroProblemaModel ObterOfiRegistroProblema(ObterOfiRegistroProblemaRequestModel dadosOrigem, bool isSalve = false)
        {
            string qry = @"Select EMPRESA as Empresa, PROBLEMA as Problema, DES_PROBLEMA as DesProblema ,LOCALIZACAO as Localizacao, MODELO_SERVICO as ModeloServico, KIT as Kit, SITUACAO as Situacao  from OFI_REGISTRO_PROBLEMA " +
                       " where EMPRESA = :Empresa ";

            // A Codigo of zero or less adds no code filter.
            if (dadosOrigem.Codigo > 0)
            {
                qry = qry + " and PROBLEMA = :Codigo ";
            }

            if (!String.IsNullOrEmpty(dadosOrigem.Descricao))
            {
                qry = qry + " and DES_PROBLEMA like :Descricao ";
            }

            // A Localizacao of zero or less adds no location filter.
            if (dadosOrigem.Localizacao > 0)
            {
                qry = qry + " and LOCALIZACAO = :Localizacao ";
            }

            if (!String.IsNullOrEmpty(dadosOrigem.ModeloServico))
            {
                qry = qry + " and MODELO_SERVICO = :ModeloServico ";
            }

            // Any Situacao other than 0 or 1, such as the 2 sent by the diagnosis save, leaves
            // situation unfiltered.
            if (dadosOrigem.Situacao == 0)
            {
                qry = qry + " and (SITUACAO <> 'C' or SITUACAO is null) ";
            }
            else if (dadosOrigem.Situacao == 1)
            {
                qry = qry + " and SITUACAO = 'C' ";
            }

            qry = qry + " order by PROBLEMA";

            var parametros = new
            {
                dadosOrigem.Empresa,
                dadosOrigem.Codigo,
                dadosOrigem.Localizacao,
                Descricao = dadosOrigem.Descricao + "%",
                dadosOrigem.ModeloServico
            };

            var retorno = DbContext
                .Obter<OfiRegistroProblemaModel>(qry, parametros);
            // With isSalve set, a missing row returns null instead of throwing, so the caller can
            // choose between insert and update.
            if (!isSalve && retorno == null)
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", null, 412);

            return retorno;
        }

        /// <summary>
        /// Insere registro problema.
        /// </summary>
        /// <param name="dadosOrigem">Modelo OfiRegistroProblemaBaseModel contendo as informações para serem inseridas.</param>
        /// <returns>Retorna mensagem de confirmação de inserção ou erro.</returns>
        public string PostOfiRegistroProblema(OfiRegistroProblemaBaseModel dadosOrigem)
        {
            // The new PROBLEMA is the highest number across all companies plus one, not per
            // company. With a highest value of 41, the new row gets 42; with an empty table it
            // gets 1.
            string qry = @"insert into OFI_REGISTRO_PROBLEMA (EMPRESA, PROBLEMA, DES_PROBLEMA, LOCALIZACAO, MODELO_SERVICO,KIT,SITUACAO) values (:Empresa,(select COALESCE(MAX(PROBLEMA),0) + 1 as ProximoNumero from OFI_REGISTRO_PROBLEMA) , :DesProblema, :Localizacao, :ModeloServico, :Kit, :Situacao)";

            var body = DbContext.Execute(qry, dadosOrigem);

            // The outcome is reported as a message string, not an exception. Callers must read the
            // text to tell success from failure.
            if (body > 0)
                return string.Format("{0} inserido(a) com sucesso!", "Registro problema");

            return "Erro para inserir registro problema!";
        }

        /// <summary>
        /// Altera um registro qualquer.
        /// </summary>
        /// <param name="dadosOrigem">Modelo <see cref="OfiRegistroProblemaModel"/> contendo as informações para serem alteradas.</param>
        /// <returns>Retorna mensagem de confirmação de alteraçãoo ou erro.</returns>
        public string PutOfiRegistroProblema(OfiRegistroProblemaModel dadosOrigem)
        {
            // EMPRESA and PROBLEMA only locate the row; they are never changed here.
            string qry = @"update OFI_REGISTRO_PROBLEMA 
                        set DES_PROBLEMA = :DesProblema, LOCALIZACAO = :Localizacao, MODELO_SERVICO = :ModeloServico, KIT = :Kit, SITUACAO = :Situacao
                        where
                        EMPRESA = :Empresa and PROBLEMA = :Problema";


            var body = DbContext.Execute(qry, dadosOrigem);


            if (body > 0)
                return string.Format("{0} alterado com sucesso!", "Registro problema");

            return "Erro para alterar registro problema!";
        }

        /// <summary>
        /// Exclui registro problema de acordo com valores passados por parâmetro.
        /// </summary>
        /// <param name="empresa">Código da empresa pai do registro problema.</param>
        /// <param name="problema">Código do registro problema que será excluído.</param>
        /// <returns>Retorna mesagem de confirmação do delete ou erro.</returns>
        public string DeleteOfiRegistroProblema(int empresa, int problema)
        {
            string qry = @"delete from OFI_REGISTRO_PROBLEMA where EMPRESA = :empresa and PROBLEMA = :problema ";
            var retorno = DbContext.Execute(qry,
                new
                {
                    empresa,
                    problema
                }) > 0 ? string.Format("{0} excluído(s) com sucesso!", "Registro problema") : "Nenhum registro problema encontrado para excluir!";

            // The audit entry is written even when nothing was deleted. Its key is the problem
            // number alone, and it carries no old or new values.
            funcoesGerais.GravaLogAlteracao(
                empresa: empresa,
                revenda: 1,
                tipoAlteracao: "E",
                tabela: "OFI_REGISTRO_PROBLEMA",
                chave: $"{problema}",
                objAnterior: null,
                objAtual: null);

            return retorno;
        }

        /// <summary>
        /// Obtém a lista de localização do problema de acordo com empresa informada.
        /// </summary>
        /// <param name="empresa">Código da empresa que será buscado as informações.</param>
        /// <returns>Retorna lista de <see cref="GetLocalizacao"/></returns>
        public List<GetLocalizacao> GetLocalizacao(int empresa)
        {
            string qry = @"select EMPRESA Empresa,
                        LOCALIZACAO Localizacao,
                        DES_LOCALIZACAO DesLocalizacao from OFI_LOCALIZACAO_PROBLEMA
                        where EMPRESA = :empresa";

            return DbContext.ObterLista<GetLocalizacao>(qry, new
            {
                empresa
            });
        }

        /// <summary>
        /// Obtém a lista de modelo de serviços de acordo com empresa informada.
        /// </summary>
        /// <param name="empresa">Código da empresa que será buscado as informações.</param>
        /// <returns>Retorna lista de <see cref="GetModelo"/></returns>
        public List<GetModelo> GetModelo(int empresa)
        {
            string qry = @"select EMPRESA Empresa,
                        MODELO_SERVICO ModeloServico,
                        DES_MODELO_SERVICO DesModeloServico, 
                        COLUNA_ARQUIVO_TMO ColunaArquivoTmo
                        from OFI_MODELO_SERVICO where EMPRESA = :empresa";

            return DbContext.ObterLista<GetModelo>(qry, new
            {
                empresa
            });
        }

        /// <summary>
        /// Obtém a lista de kit de serviço de acordo com empresa e kit informado.
        /// </summary>
        /// <param name="empresa">Código da empresa que será buscado as informações.</param>
        /// <param name="kit">Código kit de serviço que será buscado as informações.</param>
        /// <returns>Retorna lista de <see cref="GetKitServico"/></returns>
        public List<GetKitServico> GetKitServico(int empresa, int kit)
        {
            // Each service column comes from a correlated subquery per kit row, so a kit line
            // whose service is missing still appears, with nulls. "order by 10" sorts by the tenth
            // select item, Autorizacao, so adding a column before it changes the sort.
            string qry = @"Select KS.EMPRESA Empresa, 
                        KS.KIT KsKit, 
                        (Select SERVICO from OFI_SERVICO where EMPRESA = KS.EMPRESA and SERVICO = KS.SERVICO)
                        Servico, 
                        (Select ANO_MODELO from OFI_SERVICO where EMPRESA = KS.EMPRESA and SERVICO = KS.SERVICO) 
                        AnoModelo, 
                        (Select MAODEOBRA from OFI_SERVICO where EMPRESA = KS.EMPRESA and SERVICO = KS.SERVICO)
                        CodMo,
                        (Select MODELO_SERVICO from OFI_SERVICO where EMPRESA = KS.EMPRESA and SERVICO = KS.SERVICO) 
                        CodMs,
                        (Select DETALHAMENTO_ENGENHARIA from OFI_SERVICO where EMPRESA = KS.EMPRESA and SERVICO = KS.SERVICO)
                        DetEng,
                        KS.UNIDADE_TEMPO UniTempo, 
                        (Select MO.DES_RESUMIDA from OFI_SERVICO SE,  OFI_MAODEOBRA MO where SE.EMPRESA = KS.EMPRESA and SE.SERVICO = KS.SERVICO and
                        MO.EMPRESA = SE.EMPRESA and MO.MAODEOBRA = SE.MAODEOBRA)
                        DesMo,
                        (Select MO.AUTORIZACAO from OFI_SERVICO SE,  OFI_MAODEOBRA MO where
                        SE.EMPRESA = KS.EMPRESA and SE.SERVICO = KS.SERVICO and MO.EMPRESA = SE.EMPRESA and MO.MAODEOBRA = SE.MAODEOBRA) 
                        Autorizacao,
                        (Select MS.DES_MODELO_SERVICO from OFI_SERVICO SE,  OFI_MODELO_SERVICO MS where 
                        SE.EMPRESA = KS.EMPRESA and SE.SERVICO = KS.SERVICO and MS.EMPRESA = SE.EMPRESA and MS.MODELO_SERVICO = SE.MODELO_SERVICO)
                        DesMs
                        from PEC_KIT_SERVICO KS 
                        where KS.EMPRESA = :empresa and KS.KIT = :kit order by 10";

            return DbContext.ObterLista<GetKitServico>(qry, new
            {
                empresa,
                kit
            });
        }

        /// <summary>
        /// Obtém a lista de kit de peças de acordo com empresa e kit informado.
        /// </summary>
        /// <param name="empresa">Código da empresa que será buscado as informações.</param>
        /// <param name="kit">Código kit de peças que será buscado as informações.</param>
        /// <returns>Retorna lista de <see cref="GetKitPecas"/></returns>
        public List<GetKitPecas> GetKitPecas(int empresa, int kit)
        {
            // Kit items are matched to the public item through PEC_ITEM_RELACAO and then to the
            // stock item. A kit line with no relation or no stock item is left out. Rows are
            // sorted by ITEM_EDICAO.
            string qry = @"select TBR.EMPRESA as Empresa,
                        TBR.ITEM_PUBLICO as ItemPublico, 
                        PK.KIT as PkKit, 
                        PK.EMPRESA as PkEmpresa, 
                        PK.ITEM_ESTOQUE as PkItemEstoque,
                        PK.QUANTIDADE as Quantidade, 
                        IE.DES_ITEM_ESTOQUE as DesItemEstoque, 
                        IE.ITEM_EDICAO as ItemEdicao, 
                        IE.ITEM_ESTOQUE_PUB as ItemEstoquePub, 
                        IE.PRECO_PUBLICO_ATUAL as PrecoEstoqueAtual
                        from PEC_ITEM_RELACAO TBR, PEC_PECAS_KIT PK, PEC_ITEM_ESTOQUE IE 
                        where PK.EMPRESA = TBR.EMPRESA and PK.ITEM_ESTOQUE = TBR.ITEM_PUBLICO and TBR.EMPRESA = IE.EMPRESA and
                        TBR.ITEM_ESTOQUE = IE.ITEM_ESTOQUE and PK.EMPRESA = :empresa and PK.KIT = :kit Order By IE.ITEM_EDICAO";

            return DbContext.ObterLista<GetKitPecas>(qry, new
            {
                empresa,
                kit
            });
        }

        /// <summary>
        /// Deleta o kit de serviço de acordo com os parâmetros informados.
        /// </summary>
        /// <param name="empresa">Código da empresa pai do kit de serviço que será excluído.</param>
        /// <param name="servicio">Código do serviço do kit de serviço que será excluído.</param>
        /// <param name="kit">Código do kit de serviço que será excluído.</param>
        /// <param name="unidadeTempo">Unidade de tempo do kit de serviço que será excluído.</param>
        public void DeleteKitServico(int empresa, int servicio, int kit, double unidadeTempo)
        {
            // UNIDADE_TEMPO is part of the match, so the double passed in must equal the stored
            // value exactly. Otherwise nothing is deleted and no error is raised.
            string qry = @"delete from PEC_KIT_SERVICO where EMPRESA = :empresa and SERVICO = :servicio and KIT = :kit and UNIDADE_TEMPO = :unidadeTempo ";
            DbContext.Execute(qry,
                new
                {
                    empresa,
                    servicio,
                    kit,
                    unidadeTempo
                });
        }

        /// <summary>
        /// Deleta o kit de peça de acordo com os parâmetros informados.
        /// </summary>
        /// <param name="kit">Código do kit de peças que será excluído.</param>
        /// <param name="empresa">Código da empresa pai do kit de peças que será excluído.</param>
        /// <param name="itemEstoque">Código da item estoque do kit de peças que será excluído.</param>
        /// <param name="quantidade">Código da quantidade do kit de peças que será excluído.</param>
        public void DeleteKitPecas(int kit, int empresa, int itemEstoque, double quantidade)
        {
            // QUANTIDADE is part of the match, so only a line with exactly this quantity is
            // deleted. A mismatch deletes nothing, silently.
            string qry = @"delete from PEC_PECAS_KIT where KIT = :kit and EMPRESA = :empresa and ITEM_ESTOQUE = :itemEstoque and QUANTIDADE = :quantidade";
            DbContext.Execute(qry,
                new
                {
                    kit,
                    empresa,
                    itemEstoque,
                    quantidade
                });
        }

        /// <summary>
        /// Obtém a descrição de um registro de problema.
        /// </summary>
        /// <param name="Empresa">Código da empresa.</param>
        /// <param name="Problema">Código da problema.</param>
        /// <returns>Retorna uma string com a descrição do registro.</returns>
        public string DesRegistroProblema(int Empresa, int Problema)
        {
            var qry = @"SELECT DES_PROBLEMA
                         FROM   OFI_REGISTRO_PROBLEMA
                         WHERE  EMPRESA  = :Empresa 
                         AND    PROBLEMA = :Problema";
            return this.DbContext.ObterScalar<string>(qry, new
            {
                Empresa = Empresa,
                Problema = Problema
            });
        }

        /// <summary>
        /// Obtém a solicitação de um registro de problema.
        /// </summary>
        /// <param name="where">Where customizado.</param>
        /// <param name="request">Request.</param>
        /// <returns>Retorna lista de <see cref="ConsultaProblemaModel"/></returns>
        public List<ConsultaProblemaModel> BuscaSolicitacaoRegistrosProblema(string where, object request)
        {
            // The where text is inserted as given. It must carry its own WHERE keyword, and its
            // parameter names must match the properties of request. An empty string lists every
            // company's problems.
            var query = $@"SELECT EMPRESA Empresa,
                                     PROBLEMA Nro,
                                     DES_PROBLEMA Solicitacao, 
                                     KIT Kit
                                FROM OFI_REGISTRO_PROBLEMA 
                              {@where}
                               ORDER BY PROBLEMA";

            return this.DbContext.ObterLista<ConsultaProblemaModel>(query, request);
        }

        /// <summary>
        /// Salva o diagnóstico do registro problema de acordo com os parâmetros informados
        /// </summary>
        /// <param name="pFiltro">Filtros para salvar diagnóstico</param>
        /// <returns>Resultado da inserção/alteração em forma de string</returns>
        public string SalvarDiagnosticoRegistroProblema(SalvarDiagnosticoRegistroProblemaRequestModel pFiltro)
        {
            var resultado = "";
            // Situacao 2 leaves situation unfiltered, and isSalve returns null instead of
            // throwing. If ProblemaOrigem is zero or less, no lookup is made and a new row is inserted.
            var problemaResultado = pFiltro.ProblemaOrigem > 0 ? ObterOfiRegistroProblema(new ObterOfiRegistroProblemaRequestModel { Empresa = pFiltro.Empresa, Codigo = pFiltro.ProblemaOrigem, Situacao = 2 }, true) : null;

            if (problemaResultado == null)
            {
                // The insert assigns a new problem number, so ProblemaOrigem is not used on this
                // path, and no audit entry is written.
                resultado = PostOfiRegistroProblema(pFiltro.Registro);
            }
            else
            {
                var registro = new OfiRegistroProblemaModel()
                {
                    DesProblema = pFiltro.Registro.DesProblema,
                    Empresa = pFiltro.Empresa,
                    Kit = pFiltro.Registro.Kit,
                    Localizacao = pFiltro.Registro.Localizacao,
                    ModeloServico = pFiltro.Registro.ModeloServico,
                    Problema = pFiltro.ProblemaOrigem,
                    Situacao = pFiltro.Registro.Situacao
                };

                resultado = PutOfiRegistroProblema(registro);

                // The audit is written after the update whatever message it returned. The new
                // value is the request's registro, not the model that was sent to the database.
                funcoesGerais.GravaLogAlteracao(
                    empresa: pFiltro.Empresa,
                    revenda: 1,
                    tipoAlteracao: "A",
                    tabela: "OFI_REGISTRO_PROBLEMA",
                    chave: $"{pFiltro.ProblemaOrigem}",
                    objAnterior: problemaResultado,
                    objAtual: pFiltro.Registro);
            }

            return resultado;
        }
    }
}
