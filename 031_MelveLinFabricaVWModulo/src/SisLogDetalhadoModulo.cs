/*
 * Reads and resets rows of SIS_LOG_DETALHADO, a per-transaction log of interface transmissions.
 * ObterSisLogDetalhado starts from a fixed SELECT and adds one WHERE condition for each filter the
 * model fills, then orders the rows by sequence. It then rewrites each row's situation code as
 * display text and derives a retransmit flag from it. UpdateSituacaoSisLogDetalhado sets a row's
 * situation to 'P'. The read method then shows that code as pending. Both methods run their SQL
 * through the DbContext inherited from BaseModulo.
 */
using System;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class SisLogDetalhadoModulo : BaseModulo
    {
        public SisLogDetalhadoModulo() : this(null) { }
        public SisLogDetalhadoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public List<ObterSisLogDetalhado> ObterSisLogDetalhado(SisLogDetalhadoModel model)
        {
            // Both joins are LEFT OUTER, so log rows with no matching invoice or service order are
            // still returned. DtaNotaOs takes the invoice entry/exit date when an invoice matches,
            // else the service order issue date, else null.
            string query =
                    @"SELECT SLD.SEQUENCIA AS Sequencia,
                                       SLD.INTERFACE AS Interface,
                       	               SLD.EMPRESA AS Empresa,
                       	               SLD.REVENDA AS Revenda,
                       	               SLD.CONTATO AS Contato, 
                       	               SLD.NRO_OS AS NroOs,
                       	               SLD.NUMERO_NOTA_FISCAL AS NumeroNotaFiscal, 
                       	               SLD.SERIE_NOTA_FISCAL AS SerieNotaFiscal,
                       	               SLD.TIPO_TRANSACAO AS TipoTransacao,
                       	               SLD.CONTADOR AS Contador,
                       	               SLD.DTA_TRANSMISSAO AS DataTransmissao,
                       	               SLD.USUARIO_NOTIFICACAO AS UsuarioNotificacao,
                       	               SLD.SITUACAO AS Situacao,
                       	               SLD.CODIGO_RETORNO AS CodigoRetorno,
                       	               SLD.MENSAGEM_RETORNO AS MensagemRetorno,
                                       coalesce(FMC.DTA_ENTRADA_SAIDA, OOS.DTA_EMISSAO) AS DtaNotaOs,
                                       SLD.SEQUENCIA_LOG_WEB AS  SequenciaSisLog,
                                       SLD.DTA_ULTIMA_ALTERACAO_OS AS DtaUltimaAlteracaoOs,
                                       SLD.NRO_TRANSMISSOES AS NroTransmissoes
                                FROM SIS_LOG_DETALHADO SLD
                                LEFT OUTER JOIN (SELECT EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO , CONTADOR, DTA_ENTRADA_SAIDA
                                                 FROM FAT_MOVIMENTO_CAPA) FMC ON (SLD.EMPRESA = FMC.EMPRESA
                                                 AND  SLD.REVENDA            = FMC.REVENDA
                                                 AND  SLD.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                 AND  SLD.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL
                                                 AND  SLD.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO
                                                 AND  SLD.CONTADOR           = FMC.CONTADOR )
                                LEFT OUTER JOIN (SELECT EMPRESA, REVENDA, NRO_OS, DTA_EMISSAO
                                                 FROM OFI_ORDEM_SERVICO) OOS ON  (SLD.EMPRESA = OOS.EMPRESA
                                                 AND  SLD.REVENDA            = OOS.REVENDA
                                                 AND  SLD.NRO_OS             = OOS.NRO_OS )";

            // This guard accepts a filter that is present but ignored below, such as Empresa = 0.
            // In that case sets stays empty, which is why the count is checked again before WHERE
            // is added.
            if (model.Empresa != null || model.Revenda != null || model.Sequencia != null || !string.IsNullOrEmpty(model.Interface) || model.DataTransmissao != null || model.DataFinal != null || !string.IsNullOrEmpty(model.Mensagem) || !string.IsNullOrEmpty(model.Usuario) || !string.IsNullOrEmpty(model.Situacao))
            {
                List<string> sets = new List<string>();

                if (!string.IsNullOrEmpty(model.Usuario))
                {
                    // Both branches test whether the Usuario text appears anywhere inside
                    // USUARIO_NOTIFICACAO. SQL Server uses CHARINDEX, and the other branch uses
                    // INSTR.
                    if (DbContext.IsSqlServer())
                    {
                        sets.Add(" ISNULL(CHARINDEX(:Usuario , USUARIO_NOTIFICACAO ), 0 ) > 0");
                    }
                    else
                    {
                        sets.Add(" ( INSTR( USUARIO_NOTIFICACAO, :Usuario, 1, 1 ) > 0 )");

                    }
                }
                // Zero and negative ids count as "no filter", the same as null. The same holds for
                // Revenda and Sequencia.
                if (model.Empresa != null && model.Empresa > 0)
                {
                    sets.Add(" SLD.EMPRESA = :Empresa");
                }
                if (model.Revenda != null && model.Revenda > 0)
                {
                    sets.Add(" SLD.REVENDA = :Revenda");
                }
                if (model.Sequencia != null && model.Sequencia > 0)
                {
                    sets.Add(" SLD.SEQUENCIA = :Sequencia");
                }
                if (!string.IsNullOrEmpty(model.Interface))
                {
                    sets.Add(" SLD.INTERFACE = :Interface");
                }
                if (model.DataTransmissao != null)
                {
                    // The model is changed in place before binding, so the caller's object keeps
                    // the normalised value after the call. PrimeiraHora sets the inclusive lower
                    // bound and UltimaHora below sets the upper bound.
                    model.DataTransmissao = Convert.ToDateTime(model.DataTransmissao).PrimeiraHora();
                    sets.Add(" SLD.DTA_TRANSMISSAO >= :DataTransmissao");
                }
                if (model.DataFinal != null)
                {
                    model.DataFinal = Convert.ToDateTime(model.DataFinal).UltimaHora();
                    sets.Add(" SLD.DTA_TRANSMISSAO <= :DataFinal");
                }
                if (!string.IsNullOrEmpty(model.Mensagem))
                {
                    // Wrapping the text in % turns the LIKE into a contains-match. For example,
                    // "timeout" binds as "%timeout%". The caller's model is also changed here.
                    model.Mensagem = "%" + model.Mensagem + "%";
                    sets.Add(" SLD.MENSAGEM_RETORNO LIKE :Mensagem");
                }
                if (!string.IsNullOrEmpty(model.Situacao))
                {
                    sets.Add(" SLD.SITUACAO = :Situacao");
                }

                if (sets.Count > 0)
                    query += $" WHERE{string.Join(" AND ", sets)}";
            }

            query += " ORDER BY SLD.SEQUENCIA";

            // Every filter value is passed, including those whose condition was not added to the
            // query.
            var model2 = DbContext.ObterLista<ObterSisLogDetalhado>(query, new
            {
                model.Empresa,
                model.Revenda,
                model.Sequencia,
                model.Interface,
                model.DataTransmissao,
                model.Mensagem,
                model.Situacao,
                model.DataFinal,
                Usuario = model.Usuario
            });

            model2.ForEach(s =>
            {
                // The raw code is read here, before the next line overwrites Situacao with display
                // text. Swapping the two lines would compare against the text instead of the code.
                s.Retransmitir = s.Situacao == "E" ? "N" : "Sim";
                // 'S' becomes success, 'E' becomes error, and any other value, including null and
                // 'P', shows as pending.
                s.Situacao = s.Situacao == "S" ? "Enviado com Sucesso" : s.Situacao == "E" ? "Enviado com Erro" : "Pendente de Envio";
            });

            return model2;
        }

        public string UpdateSituacaoSisLogDetalhado(UpdateSituacaoSisLogDetalhadoModel model)
        {
            // The three-column key picks the row. 'P' is the code ObterSisLogDetalhado shows as
            // "Pendente de Envio".
            string query = @"UPDATE SIS_LOG_DETALHADO
                           SET SITUACAO = 'P'
                           WHERE SEQUENCIA = :Sequencia AND EMPRESA = :Empresa AND REVENDA = :Revenda";

            DbContext.Execute(query, new
            {
                model.Sequencia,
                model.Empresa,
                model.Revenda
            });

            // The affected-row count from Execute is not checked, so this message is returned even
            // when no row matched the key.
            return "Situação alterada com sucesso.";
        }
    }
}
