/*
 * Lists service orders for the electronic checklist screen, loads the header and item list of one
 * order's checklist, and saves a checklist with its items. ObterLista first calls MontarFiltro,
 * which builds the WHERE text and also rewrites filtro so the same object can serve as the
 * parameter source. BuscarIdentificacaoChecklist picks the verification list in two stages, and
 * BuscarChecklist then returns that list's items merged with any answers already saved for the
 * order. SalvarChecklist inserts or updates the SCA_CHECKLIST_BASE row first, so an id is
 * available, and only then writes each item through the ScaChecklistItemModulo held in
 * itemBDModulo. SQL text differs where Oracle and SQL Server need different syntax, chosen by
 * DbContext.IsOracle().
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaChecklistEletronicoModulo : BaseModulo
    {
        /// <summary>
        /// Built with its own parameterless constructor, so it receives nothing from this module.
        /// Only the transaction argument passed to each call ties the item writes to the base
        /// write.
        /// </summary>
        private ScaChecklistItemModulo itemBDModulo = new ScaChecklistItemModulo();

        public List<ScaChecklistEletronicoResult> ObterLista(ScaChecklistEletronicoListarRequest filtro, IDbTransaction transaction = null)
        {
            // Must run before the query executes, because it mutates filtro (for example
            // filtro.Cliente), and filtro is then used as the parameter object.
            string filtros = MontarFiltro(filtro);

            // Situacao turns SITUACAO_OS into text only for the codes 0, 1, 7 and 9; any other
            // code yields NULL. Checklist is 'Sim' only when exactly one SCA_CHECKLIST_BASE row
            // exists for the order. No row gives NULL from the grouped subquery and two rows give
            // 2, and both fall to 'Não'.
            var sql = @"
                SELECT
                       oos.EMPRESA Empresa,
                       oos.REVENDA Revenda,
                       gr.RAZAO_SOCIAL NomeRevenda,
                       oos.NRO_OS NroOs, 
                       case fc.FISJUR 
                          when 'J' then fpj.CGC
                          else cast(fpf.CPF as varchar(11))
                       end CodCliente, 
                       fc.NOME NomeCliente, 
                       case oos.SITUACAO_OS 
                          when 0 then 'Aberto'
                          when 1 then 'Andamento'
                          when 7 then 'Cancelada'
                          when 9 then 'Faturada'
                       end Situacao,
                       ofs.PLACA Placa,
                       case (select count(1)
                             from SCA_CHECKLIST_BASE scb
                             where scb.EMPRESA = oos.EMPRESA
                               and scb.REVENDA = oos.REVENDA
                               and scb.NRO_OS   = oos.NRO_OS
                             group by scb.EMPRESA,scb.REVENDA,scb.NRO_OS)
                            when 1 then 'Sim'
                            else 'Não'
                       end Checklist      
                FROM OFI_ORDEM_SERVICO oos   
                     inner join CAC_CONTATO cc
                                on (cc.EMPRESA = oos.EMPRESA
                               and cc.REVENDA = oos.REVENDA
                               and cc.CONTATO = oos.CONTATO)
                     inner join OFI_FICHA_SEGUIMENTO ofs
                                on (ofs.CHASSI = cc.CHASSI)
                     inner join FAT_CLIENTE fc 
                                on (fc.CLIENTE = cc.CLIENTE)
                     left join FAT_PESSOA_FISICA fpf 
                                on (fpf.CLIENTE = fc.CLIENTE)
                     left join FAT_PESSOA_JURIDICA fpj 
                                on (fpj.CLIENTE  = fc.CLIENTE)
                     left join GER_REVENDA gr
     			                on (oos.EMPRESA = gr.EMPRESA
     		                   and oos.REVENDA = gr.REVENDA)
                WHERE
                    " + filtros + @"
                ORDER BY oos.NRO_OS desc
            ";

            return DbContext.ObterLista<ScaChecklistEletronicoResult>(sql, filtro, transaction);
        }

        private string MontarFiltro(ScaChecklistEletronicoListarRequest filtro)
        {
            // The DBMS name is passed to CNPUtils.DataHoraPSql so date literals are written in the
            // form that database accepts.
            var tipoDBMS = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // "1 = 1 " lets every condition start with AND. It also acts as a sentinel: if the
            // string is unchanged at the end, no filter was applied.
            var sql = "1 = 1 ";

            if (!string.IsNullOrEmpty(filtro.Cliente))
            {
                // Rewrites the caller's value into an upper-case LIKE pattern, so "silva" is bound
                // as "%SILVA%".
                filtro.Cliente = "%" + filtro.Cliente.ToUpper() + "%";
                sql += "AND fc.NOME LIKE :Cliente ";
            }

            if (!string.IsNullOrEmpty(filtro.Cnpj))
            {
                // The length decides the document type: 11 characters is a CPF and 14 is a CNPJ.
                switch (filtro.Cnpj.Length)
                {
                    case 11:
                        // The CPF is parsed to a number and written into the SQL text, so
                        // "01234567890" becomes 1234567890 and is compared numerically. long.Parse
                        // throws on non-digit input.
                        var cpf = long.Parse(filtro.Cnpj);
                        sql += $"AND fpf.CPF = {cpf} ";
                        break;

                    case 14:
                        // The CNPJ stays a string and is bound through :Cnpj.
                        sql += "AND fpj.CGC = :Cnpj ";
                        break;

                    default:
                        // Any other length stops the search instead of silently ignoring the
                        // filter.
                        throw new BeltaroException("Insira um valor com 11 caracteres se CPF, ou 14 se CNPJ");
                }
            }
            if (filtro.NroOs != null)
            {
                // NroOs is bound by name from filtro itself.
                sql += "AND oos.NRO_OS = :NroOs ";
            }

            if (filtro.DtaInicial != null && filtro.DtaFinal != null)
            {
                // With both dates, the interval is validated first and BETWEEN includes both ends.
                CNPUtils.ValidarIntervaloDatas(filtro.DtaInicial, filtro.DtaFinal);
                sql += $@"AND oos.DTA_EMISSAO BETWEEN
                                {CNPUtils.DataHoraPSql(filtro.DtaInicial,tipoDBMS)}
                            AND {CNPUtils.DataHoraPSql(filtro.DtaFinal, tipoDBMS)} ";
            }
            else if (filtro.DtaFinal != null)
            {
                CNPUtils.ValidarDatas(filtro.DtaFinal);
                // With only an end date, the bound is exclusive (<). The same holds for a start
                // date alone (>).
                sql += "AND oos.DTA_EMISSAO < " + CNPUtils.DataHoraPSql(filtro.DtaFinal,tipoDBMS);
            }
            else if (filtro.DtaInicial != null)
            {
                CNPUtils.ValidarDatas(filtro.DtaInicial);
                sql += "AND oos.DTA_EMISSAO > " + CNPUtils.DataHoraPSql(filtro.DtaInicial,tipoDBMS);
            }

            if (sql == "1 = 1 ")
            {
                // Reached only when none of the branches above appended a condition.
                throw new BeltaroException("Utilize pelo menos um dos filtros.");
            }

            return sql;
        }

        public ScaChecklistIdentificacaoResult BuscarIdentificacaoChecklist(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            string enderecoEntrega = "";

            // Both branches build the Endereco column from the delivery fields when ENDERECO_MALA
            // is 1, and from the billing fields otherwise. Oracle uses the || operator and SQL
            // Server uses CONCAT, and the literal separators differ between them.
            if (DbContext.IsOracle())
            {
                enderecoEntrega = @"
                        CASE FC.ENDERECO_MALA
 		                    WHEN 1 THEN (
                                                       FC.TIPOVIA_ENTREGA || ' ' ||
                                                       FC.LOGRADOURO_ENTREGA || ' || ' ||
                                                       FC.NUMERO_ENTREGA || ' ' ||
                                                       FC.COMPLEMENTO_ENTREGA || ' || ' ||
                                                       FC.BAIRRO_ENTREGA || ' || ' ||
                                                       FC.MUNICIPIO_ENTREGA || ' - ' ||
                                                       FC.UF_ENTREGA || ' || ' ||
                                                       FC.CEP_ENTREGA)
 		                    ELSE (
                                                       FC.TIPOVIA_COBRANCA || ' ' ||
                                                       FC.LOGRADOURO_COBRANCA || ' || ' ||
                                                       FC.NUMERO_COBRANCA || ' ' ||
                                                       FC.COMPLEMENTO_COBRANCA || ' || ' ||
                                                       FC.BAIRRO_COBRANCA || ' || ' ||
                                                       FC.MUNICIPIO_COBRANCA || ' - ' ||
                                                       FC.UF_COBRANCA || ' || ' ||
                                                       FC.CEP_COBRANCA)
                        END Endereco ";
            }
            else
            {
                enderecoEntrega = @"
                        CASE FC.ENDERECO_MALA
 		                    WHEN 1 THEN CONCAT(
                                                       FC.TIPOVIA_ENTREGA, ' ',
                                                       FC.LOGRADOURO_ENTREGA, ', ',
                                                       FC.NUMERO_ENTREGA, ' ',
                                                       FC.COMPLEMENTO_ENTREGA, ', ',
                                                       FC.BAIRRO_ENTREGA, ', ',
                                                       FC.MUNICIPIO_ENTREGA, ' - ',
                                                       FC.UF_ENTREGA, ', ',
                                                       FC.CEP_ENTREGA)
 		                    ELSE CONCAT(
                                                       FC.TIPOVIA_COBRANCA, ' ',
                                                       FC.LOGRADOURO_COBRANCA, ', ',
                                                       FC.NUMERO_COBRANCA, ' ',
                                                       FC.COMPLEMENTO_COBRANCA, ', ',
                                                       FC.BAIRRO_COBRANCA, ', ',
                                                       FC.MUNICIPIO_COBRANCA, ' - ',
                                                       FC.UF_COBRANCA, ', ',
                                                       FC.CEP_COBRANCA)
                        END Endereco ";
            }

            // Shared head of the identification query. A verification-list join is appended after
            // it, choosing between inner1 and inner2. StatusSituacaoOs is 'true' only while
            // SITUACAO_OS is '0' or '1'.
            var sql = @"
                select oos.EMPRESA Empresa, 
                    oos.REVENDA Revenda, 
                    oos.NRO_OS NroOs, 
                    fc.NOME NomeCliente, 
                    " + enderecoEntrega + @", 
                    cc.CHASSI ChassiVeiculo, 
                    vlv.LISTA_VERIFICACAO ListaVerificacao, 
                    vlv.DES_LISTA_VERIFICACAO DesListaVerificacao, 
                    vlv.TIPO_FAMILIA TipoFamilia, 
                    scb.ID_CHECK_BASE IdCheckBase, 
                    case fc.FISJUR
                        when 'J' then fpj.CGC
                        else cast(fpf.CPF as varchar(11))
                    end CgcCpf, 
                    scb.OBSERVACAO_GERAL ObservacaoGeral, 
                    case oos.SITUACAO_OS 
                        when '0' then 'true' 
                        when '1' then 'true' 
                        else 'false' 
                    end StatusSituacaoOs 
                from OFI_ORDEM_SERVICO oos
                    inner join CAC_CONTATO cc
                        on (cc.EMPRESA = oos.EMPRESA
                        and cc.REVENDA = oos.REVENDA
                        and cc.CONTATO = oos.CONTATO)
                    inner join FAT_CLIENTE fc
                        on (fc.CLIENTE = cc.CLIENTE)
                    left join FAT_PESSOA_FISICA fpf
                        on (fpf.CLIENTE = fc.CLIENTE)
                    left join FAT_PESSOA_JURIDICA fpj
                        on (fpj.CLIENTE = fc.CLIENTE)
                    inner join OFI_FICHA_SEGUIMENTO ofs
                            on (ofs.CHASSI = cc.CHASSI)
                    inner join VEI_MODELO vm
                            on (vm.EMPRESA = ofs.EMPRESA
                            and vm.MODELO = ofs.MODELO)
                    inner join VEI_FAMILIA vf
                            on (vf.EMPRESA = oos.EMPRESA
                            and vf.FAMILIA = vm.FAMILIA) ";
            // Builds '%' + vf.TIPO_FAMILIA + '%' with the concatenation syntax of the current
            // database, so a list matches when its TIPO_FAMILIA contains the vehicle family's
            // type.
            var padraoFamilia = CNPUtils.SQLConcatCampos(DbContext.IsOracle(), "'%'", "vf.TIPO_FAMILIA", "'%'");
            var inner1 = $@"       inner join VEI_LISTA_VERIFICACAO vlv
                            on (vlv.EMPRESA = oos.EMPRESA
                            and vlv.REVENDA = oos.REVENDA
                            and vlv.TIPO_FAMILIA like {padraoFamilia}
							) ";
            // The fallback join takes the list named by OFI_PARAMETRO.LISTA_PADRAO_RECEBIMENTO for
            // the same company and dealer, regardless of vehicle family.
            var inner2 = @"		inner join VEI_LISTA_VERIFICACAO vlv
                            on (vlv.EMPRESA = oos.EMPRESA
                            and vlv.REVENDA = oos.REVENDA
							) 
							inner join OFI_PARAMETRO op
                            on (op.EMPRESA = oos.EMPRESA
                            and op.REVENDA = oos.REVENDA
                            and op.LISTA_PADRAO_RECEBIMENTO = vlv.LISTA_VERIFICACAO
							) ";

            // Left join, so an order without a saved checklist still returns a row with
            // IdCheckBase and ObservacaoGeral empty.
            var sqlComplemento = @"        left join SCA_CHECKLIST_BASE scb on (scb.EMPRESA = oos.EMPRESA
                    			and scb.REVENDA = oos.REVENDA
                    			and scb.NRO_OS = oos.NRO_OS)
                where oos.EMPRESA = :Empresa
                    and oos.REVENDA = :Revenda
                    and oos.NRO_OS = :NroOs
            ";

            // The family-matched list is tried first.
            var consulta = sql + inner1 + sqlComplemento;

            var item = DbContext.Obter<ScaChecklistIdentificacaoResult>(consulta, new
            {
                Empresa = empresa,
                Revenda = revenda,
                NroOs = nroOs,
            }, transaction);

            if (item != null)
            {
                return item;
            }
            else
            {
                // Reached when the first query finds no row. The default list from the parameters
                // is tried with the same bindings, and its result is returned even if it is also
                // empty.
                consulta = sql + inner2 + sqlComplemento;
                return DbContext.Obter<ScaChecklistIdentificacaoResult>(consulta, new
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    NroOs = nroOs,
                }, transaction);
            }
        }

        public List<ScaChecklistItemResult> BuscarChecklist(int empresa, int revenda, int listaVerificacao, int nroOs, IDbTransaction transaction = null)
        {
            // Every item of the chosen list is returned, whether or not it was answered. Saved
            // answers are left-joined through the order's SCA_CHECKLIST_BASE row. Situacao reports
            // the first flag equal to 'S', checked in the order OK, MEIO_TERMO, NAO_OK,
            // NAO_APLICA, and is NULL for an unanswered item. Rows are sorted by the list's ORDEM.
            var sql = @"
                SELECT
                    vlvi.CHECKLIST Checklist,
                    vcl.DES_CHECKLIST Descricao,
                    vlvi.ORDEM Ordem,
                    sci.ID_CHECK_BASE IdCheckBase,
                    sci.ID_CHECK_ITEM IdCheckItem,
                    CASE 
                    	WHEN sci.OK = 'S' THEN 'OK'
                    	WHEN sci.MEIO_TERMO = 'S' THEN 'MEIO_TERMO'
                    	WHEN sci.NAO_OK = 'S' THEN 'NAO_OK'
                    	WHEN sci.NAO_APLICA = 'S' THEN 'NAO_APLICA' 
                    END Situacao,
                    sci.OBSERVACAO Observacao
                FROM VEI_LISTA_VERIFICACAO vlv
	                LEFT JOIN VEI_LISTA_VERIFICACAO_ITEM vlvi
		                ON (vlv.EMPRESA = vlvi.EMPRESA
		                AND vlv.REVENDA = vlvi.REVENDA
		                AND vlv.LISTA_VERIFICACAO = vlvi.LISTA_VERIFICACAO)
                    LEFT JOIN VEI_CHECK_LIST vcl
                        ON (vlv.EMPRESA = vcl.EMPRESA
                        AND vlv.REVENDA = vcl.REVENDA
                        AND vlvi.CHECKLIST = vcl.CHECKLIST)
                    LEFT JOIN SCA_CHECKLIST_BASE scb on (scb.EMPRESA = vlv.EMPRESA
                                                    and scb.REVENDA = vlv.REVENDA                                       
                                                    and scb.NRO_OS = :NroOs)            
                    LEFT JOIN SCA_CHECKLIST_ITENS sci on (sci.EMPRESA = vlvi.EMPRESA
        			    and sci.REVENDA = vlvi.REVENDA
        				and sci.ID_CHECK_BASE = scb.ID_CHECK_BASE
						and vlvi.LISTA_VERIFICACAO = sci.LISTA_VERIFICACAO
            				and vlvi.CHECKLIST = sci.CHECKLIST)
                WHERE   vlv.EMPRESA = :Empresa
	                AND vlv.REVENDA = :Revenda
	                AND vlv.LISTA_VERIFICACAO = :ListaVerificacao
                ORDER BY ORDEM ASC
                ";

            return DbContext.ObterLista<ScaChecklistItemResult>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                ListaVerificacao = listaVerificacao,
                NroOs = nroOs,
            }, transaction);
        }

        public string SalvarChecklist(ScaChecklistSalvarRequest checklist, IDbTransaction transaction = null)
        {
            // A null IdCheckBase means no base row has been saved yet. After creation, the new id
            // (or -1) is stored back on the request so each item is built with it.
            if (checklist.IdCheckBase == null)
            {
                checklist.IdCheckBase = CriarChecklist(checklist, transaction);
            }
            else
            {
                // The updated row count is ignored, so an update that matches no row still goes on
                // to save the items.
                AtualizaChecklist(checklist, transaction);
            }

            // -1 comes from CriarChecklist when no row was inserted; the items are then left
            // unsaved.
            if (checklist.IdCheckBase == -1)
            {
                return "Dados não salvos";
            }

            foreach (var item in checklist.Items)
            {
                // Items without an id are inserted, and items with one are updated by
                // ID_CHECK_ITEM.
                if (item.IdCheckItem == null)
                {
                    itemBDModulo.CriaItemChecklist(item, checklist, transaction);
                }
                else
                {
                    itemBDModulo.AtualizaItemChecklist(item, checklist, transaction);
                }
            }

            return "Dados salvos";
        }

        private int? CriarChecklist(ScaChecklistSalvarRequest checklist, IDbTransaction transaction = null)
        {
            // Uses INSERT ... SELECT so that the NOT EXISTS guard below can stop a second base row
            // for the same company, dealer and order.
            var sql = @" 
                    INSERT INTO SCA_CHECKLIST_BASE(
                        ID_CHECK_BASE,
                        EMPRESA,
                        REVENDA,
                        NRO_OS,
                        TECNICO_RESP,
                        DTA_CHECKLIST,
                        OBSERVACAO_GERAL)
                    select
                        :IdCheckBase,
                        :Empresa,
                        :Revenda,
                        :NroOs,
                        :TecnicoResponsavel,
                        :DtaChecklist,
                        :ObservacaoGeral ";
            var from = " FROM dual ";
            var where = @" WHERE NOT EXISTS(SELECT 1 FROM SCA_CHECKLIST_BASE 
                                    WHERE EMPRESA = :Empresa 
                                    AND REVENDA = :Revenda 
                                    AND NRO_OS = :NroOs) ";

            // Oracle needs FROM dual for a SELECT with no table. SQL Server accepts the WHERE
            // clause without a FROM.
            if (DbContext.IsOracle())
            {
                sql = sql + from + where;
            }
            else
            {
                sql = sql + where;
            }

            var model = new ScaChecklistBaseModel(checklist);
            // The id is taken through BuscaProximoNumero before the insert is attempted.
            model.IdCheckBase = new Geral.FuncoesGerais().BuscaProximoNumero(1, 1, "SCA_CHECKLIST_BASE", "ID_CHECK_BASE", 1, "", 0);

            // Returns the new id when a row was inserted. If a base already exists for the order,
            // the guard inserts nothing and the result is -1, which makes SalvarChecklist answer
            // "Dados não salvos".
            return DbContext.ExecuteCommand(sql, model, transaction) > 0 ? model.IdCheckBase : -1;
        }

        private int AtualizaChecklist(ScaChecklistSalvarRequest checklist, IDbTransaction transaction = null)
        {
            // Matches by ID_CHECK_BASE and leaves DTA_CHECKLIST untouched, so the original
            // checklist date is kept.
            var sql = @"
                    UPDATE SCA_CHECKLIST_BASE SET
                        EMPRESA = :Empresa,
                        REVENDA = :Revenda,
                        NRO_OS = :NroOs,
                        TECNICO_RESP = :TecnicoResponsavel,
                        OBSERVACAO_GERAL = :ObservacaoGeral
                    WHERE
                        ID_CHECK_BASE = :IdCheckBase
                    ";

            var model = new ScaChecklistBaseModel(checklist);

            return DbContext.ExecuteCommand(sql, model, transaction);
        }
    }
}
