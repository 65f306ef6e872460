/*
 * Lists pending parts (OFI_PECA_PENDENTE) for the buyer, joined with stock, dealership, contact
 * and vehicle data, and carries out the buyer's actions on a single pending item.
 * MontaSQLBaseConsultaPecas builds a base query that ends inside a WHERE clause, so ListarPecas
 * and ObterPeca only append " AND ..." conditions whose :Name placeholders are filled from the
 * parameter object they pass to DbContext. Requisitar, Vincular, Cancelar and Comprar write
 * through other modules that all receive one DbContext transaction; any exception rolls it back
 * and is rethrown. Comprar and Pedido throw a BeltaroException with status 208 and a yes/no dialog
 * when they need confirmation, and expect to be called again with the answer. The remaining
 * methods build fixed lists for the legend and the status picker, and a report file made from the
 * ListarPecas result.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.FENLEMEXComponentes;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Models.Fabrica.Selrozo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// DbContext, used by every query and transaction below, is inherited from BaseModulo.
    /// </summary>
    public class ProvidenciaCompradorModulo : BaseModulo
    {
        /// <summary>
        /// One contact module is shared by ObterInformacoesAtendimento, Requisitar and Cancelar for
        /// reading contact data and the user who opened a contact.
        /// </summary>
        private readonly CacContatoModulo cacContatoModulo = new CacContatoModulo();

        /// <summary>
        /// Returns the shared SELECT, ending after "WHERE PIE.EMPRESA = OPP.EMPRESA AND
        /// PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE ", so callers must begin their extra filters with "
        /// AND". With relatorio 'N' (the default) the row carries QtdeFilial and joins PIR only on
        /// the pending item's own dealership. Any other value adds CustoMedio and PrecoReposicao
        /// instead and joins PIR across every dealership of the company. The brand decides whether
        /// the Selrozo column and joins are present.
        /// </summary>
        public string MontaSQLBaseConsultaPecas(string marca, char relatorio = 'N')
        {
            // The select list ends with a trailing comma after DesFonte, so whichever branch
            // follows must add at least one column that also ends with a comma. The FormulasGerais
            // expression is spliced in as SQL text.
            string strSql = @"SELECT PIE.DES_ITEM_ESTOQUE AS DesItemEstoque, 
                                        OFI.DTA_EMISSAO AS DtaEmissao,
                                        OFS.PLACA AS Placa, 
                                        PIE.ITEM_ESTOQUE_PUB AS ItemEstoquePub,  
                                        PIE.PRECO_PUBLICO_ATUAL AS PrecPublicoAtual,  
                                        PIE.MARCA AS Marca, 
                                        GRV.NOME_FANTASIA AS NomeFantasia,
                                        PIR.QTD_PEDIDA AS QtdPedida, 
                                        PIR.QTD_CONTABIL AS QtdContabil, 
                                        " + FormulasGerais.FormulaDisponivelOficina + @" AS Disponivel, 
                                        OPP.REVENDA AS Revenda, 
                                        OPP.OBSERVACAO AS Observacao, 
                                        OPP.EMPRESA AS Empresa, 
                                        OPP.CONTATO AS Contato, 
                                        OPP.ITEM_ESTOQUE AS ItemEstoque,  
                                        OPP.QUANTIDADE AS Quantidade,  
                                        OPP.DTA_INCLUSAO AS DtaInclusao, 
                                        OPP.PROVIDENCIA AS Providencia, 
                                        OPP.STATUS_PROVIDENCIA AS StatusProvidencia, 
                                        OPP.NRO_SOLICITACAO AS NroSolicitacao, 
                                        OPP.NRO_LANCAMENTO AS NroLancamento, 
                                        OPP.NRO_OS AS NroOS, 
                                        OPP.CONTADOR AS Contador, 
                                        OPP.FONTE AS Fonte, 
                                        OPP.USUARIO_SOLICITANTE AS UsuarioSolicitante, 
                                        FON.DES_FONTE DesFonte,";
            if (relatorio == 'N')
            {
                // QtdeFilial sums, over the company's other dealerships, QTD_CONTABIL minus the
                // eight reserved quantities. Example: one other dealership with contabil 10,
                // alocada 3 and comprometida 2 gives 5. COALESCE turns "no other dealership row"
                // into 0.
                strSql +=
                    @"(SELECT COALESCE(SUM(((PI2.QTD_CONTABIL) - 
                                            (PI2.QTD_NEGOCIACAO + PI2.QTD_BOUTIQUE + PI2.QTD_ALOCADA + 
                                            PI2.QTD_ORCADA + PI2.QTD_LITIGIO + PI2.QTD_TERCEIROS + 
                                            PI2.QTD_CONFERENCIA + PI2.QTD_COMPROMETIDA))),0)  
                                        FROM PEC_ITEM_REVENDA PI2 
                                        WHERE OPP.EMPRESA    = PI2.EMPRESA 
                                        AND OPP.REVENDA      <> PI2.REVENDA 
                                        AND OPP.ITEM_ESTOQUE = PI2.ITEM_ESTOQUE) AS QtdeFilial,";
            }
            else
            {
                // Average cost is stock value divided by book quantity, rounded to 2 places; e.g.
                // 250 / 4 = 62.50. The CASE returns 0 when the quantity is zero or negative, so
                // there is no division by zero.
                strSql += @" CASE WHEN PIR.QTD_CONTABIL > 0 THEN ROUND((PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL), 2) ELSE 0 END as CustoMedio, ";

                // The replacement-cost SQL is wrapped in parentheses so it runs as a scalar
                // subquery for each row.
                string formulaPrecoReposicao = @" (" + new FuncoesGerais().FormataSqlCustoReposicao() + ") AS PrecoReposicao,";

                // The :ItemEstoque placeholder is replaced with the row's column, which ties the
                // subquery to each pending item instead of leaving a bind parameter that the
                // callers never supply.
                formulaPrecoReposicao = formulaPrecoReposicao.Replace(":ItemEstoque", "OPP.ITEM_ESTOQUE");

                strSql += formulaPrecoReposicao;
            }
            // This block ends without a comma, so the optional INCORPORADO column below must start
            // with one.
            strSql += @"OFS.CHASSI AS Chassi, 
                          OFS.MODELO AS Modelo, 
                          OFS.ANO_MODELO AS AnoModelo, 
                          OFS.ANO_FABRICACAO AS AnoFabricacao, 
                          PIR.LOCACAO_ZONA AS LocacaoZona, 
                          PIR.LOCACAO_RUA AS LocacaoRua, 
                          PIR.LOCACAO_ESTANTE AS LocacaoEstante, 
                          PIR.LOCACAO_PRATELEIRA AS LocacaoPrateleira, 
                          PIR.LOCACAO_NUMERO AS LocacaoNumero, 
                          PIR.CLASS_ABC AS ClassABC, 
                          PIE.GRUPO AS Grupo, 
                          OPP.DISPONIVEL AS OppDisponivel, 
                          PIE.PRECO_ALTERNATIVO AS PrecoAlternativo, 
                          PIE.PRECO_GARANTIA AS PrecoGarantia, 
                          PIE.PRECO_PUBLICO_ATUAL AS PrecoPublicoAtual";
            // The INCORPORADO column and the Selrozo joins must be added under the same brand
            // check. ListarPecas filters on TCE and TDS2, which exist only then.
            if (FENLEMEXMarcas.VerificaMarca(marca, "TOYO"))
            {
                // INCORPORADO takes the FAZ_SUGESTAO of the item's special class when it exists,
                // otherwise the INCORPORADO flag of the item's latest demand week, otherwise 'N'.
                strSql += ", COALESCE(TCE.FAZ_SUGESTAO,COALESCE(TDS2.INCORPORADO, 'N')) INCORPORADO ";
            }
            // PIE and OPP are joined with a comma, and their link is only in the closing WHERE.
            // The PIR join's parenthesis stays open so the dealership condition below can be added
            // before it is closed.
            strSql += @" FROM PEC_ITEM_ESTOQUE PIE, OFI_PECA_PENDENTE OPP 
                           LEFT JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = OPP.EMPRESA 
                                                              AND PIR.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE ";
            if (relatorio == 'N')
            {
                // Without this condition (report mode) PIR matches every dealership that stocks
                // the item, so one pending item can come back once per dealership row, each with
                // its own GRV name.
                strSql += " AND PIR.REVENDA = OPP.REVENDA ";
            }
            // GRV is keyed on PIR, so NomeFantasia is null when the item has no PIR row.
            strSql += @") LEFT JOIN GER_REVENDA GRV ON (GRV.EMPRESA = PIR.EMPRESA 
                                                              AND GRV.REVENDA = PIR.REVENDA) ";
            if (FENLEMEXMarcas.VerificaMarca(marca, "TOYO"))
            {
                // TICE uses the priority special class unless it is null, empty, one space or two
                // spaces, and then falls back to CLASSE_ESPECIAL. TCE reduces FAZ_SUGESTAO to its
                // maximum per class, defaulting to 'N'. TDS finds each item's latest ANO_SEMANA,
                // and TDS2 joins back to read INCORPORADO for that week.
                strSql += @" LEFT JOIN (SELECT CASE WHEN TICE.CLASSE_ESP_PRIORITARIA = '  '
                                                 OR TICE.CLASSE_ESP_PRIORITARIA = ' '
                                                 OR TICE.CLASSE_ESP_PRIORITARIA = ''
                                                 OR TICE.CLASSE_ESP_PRIORITARIA IS NULL  THEN TICE.CLASSE_ESPECIAL 
                                                                                          ELSE TICE.CLASSE_ESP_PRIORITARIA 
                                                                                          END CLASSE_ESPECIAL, 
                                                 TICE.EMPRESA,  TICE.REVENDA, TICE.ITEM_ESTOQUE 
                                                 FROM TOY_ITEM_CLASSE_ESPECIAL TICE  ) TICE ON 
                                                      (TICE.EMPRESA = PIR.EMPRESA and TICE.REVENDA = PIR.REVENDA AND TICE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE) 
                                                 LEFT JOIN (SELECT COALESCE(MAX(TCE.FAZ_SUGESTAO), 'N') FAZ_SUGESTAO, TCE.EMPRESA, TCE.REVENDA, TCE.CLASSE_ESPECIAL 
                                                 FROM TOY_CLASSE_ESPECIAL TCE 
                                                 GROUP BY TCE.EMPRESA, TCE.REVENDA, TCE.CLASSE_ESPECIAL ) TCE 
                                                 ON (TCE.EMPRESA = PIR.EMPRESA and TCE.REVENDA = PIR.REVENDA and TCE.CLASSE_ESPECIAL = TICE.CLASSE_ESPECIAL) 
                                                 LEFT JOIN (select max(TDS.ANO_SEMANA) ANO_SEMANA, TDS.EMPRESA, TDS.REVENDA, TDS.ITEM_ESTOQUE 
                                                 FROM TOY_DEMANDA_SEMANA TDS 
                                                 GROUP BY TDS.EMPRESA, TDS.REVENDA, TDS.ITEM_ESTOQUE) TDS 
                                                 ON (TDS.EMPRESA = PIR.EMPRESA and TDS.REVENDA = PIR.REVENDA AND TDS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE) 
                                                 LEFT JOIN (select TDS.ANO_SEMANA,  TDS.EMPRESA,   TDS.REVENDA, TDS.ITEM_ESTOQUE, TDS.INCORPORADO 
                                                 FROM TOY_DEMANDA_SEMANA TDS ) TDS2 
                                                 ON (TDS2.EMPRESA = TDS.EMPRESA AND TDS2.REVENDA = TDS.REVENDA 
                                                 AND TDS2.ITEM_ESTOQUE = TDS.ITEM_ESTOQUE AND TDS2.ANO_SEMANA = TDS.ANO_SEMANA) ";
            }
            // The contact links the pending item to its attendance. The work order is matched by
            // dealership and contact, not by OS number. The vehicle sheet is found through the
            // attendance's chassis. ListarPecas filters on CLI.NOME.
            strSql += @" LEFT JOIN FAT_FONTE FON ON OPP.FONTE = FON.FONTE 
                           LEFT JOIN CAC_CONTATO CC ON CC.EMPRESA = OPP.EMPRESA 
                                               AND CC.REVENDA = OPP.REVENDA 
                                               AND CC.CONTATO = OPP.CONTATO 
                           LEFT JOIN OFI_ATENDIMENTO ATE ON CC.EMPRESA = ATE.EMPRESA 
                                               AND CC.REVENDA = ATE.REVENDA 
                                               AND CC.CONTATO = ATE.CONTATO 
                           LEFT JOIN OFI_ORDEM_SERVICO OFI ON PIR.EMPRESA = OFI.EMPRESA 
                                               AND PIR.REVENDA = OFI.REVENDA 
                                               AND OFI.CONTATO = OPP.CONTATO 
                           LEFT OUTER JOIN OFI_FICHA_SEGUIMENTO OFS ON (ATE.CHASSI = OFS.CHASSI) 
                           LEFT OUTER JOIN FAT_CLIENTE CLI ON (CLI.CLIENTE = CC.CLIENTE) 
                           LEFT JOIN FAT_CLIENTE CLI2 ON (CLI2.CLIENTE = CC.CLIENTE) 
                           WHERE PIE.EMPRESA = OPP.EMPRESA
                           AND PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE ";
            // The string is returned open after the WHERE, ready for the callers' " AND ..."
            // fragments.
            return strSql;
        }

        /// <summary>
        /// Assembles the base query and the optional filters, then runs it with
        /// providenciaComprador as the source of every :Name parameter. Text lists (departments, OS
        /// numbers) are spliced in through SQLHigenizaInParametroInt instead of being bound.
        /// </summary>
        public List<ProvidenciaCompradorModel> ListarPecas(ProvidenciaCompradorFiltroModel providenciaComprador)
        {
            // Dealership, source, contact and status filters are collected here and appended after
            // all the other conditions. Some are prepended to this string, which has no effect on
            // the result because they are all ANDed.
            string filtrosComplementar = string.Empty;

            var usuarioRevendaBancoModulo = new GerUsuarioRevendaModulo();
            // The brand, and with it the Selrozo columns and filters, comes from the user's
            // default dealership, not from RevendaSelecionada.
            var usuarioRevenda = usuarioRevendaBancoModulo.GetEmpresaRevendaUsuarioPadrao(providenciaComprador.Usuario);
            var marca = new GerRevendaModulo(providenciaComprador.Empresa, usuarioRevenda.Revenda).Marca;

            // Relatorio is passed through, so the same filters serve both the screen columns and
            // the report columns.
            string strSql = MontaSQLBaseConsultaPecas(marca, providenciaComprador.Relatorio);

            if (!(string.IsNullOrWhiteSpace(providenciaComprador.Departamentos)))
            {
                // Departamentos is a comma-separated text list of integers.
                strSql += " AND CC.DEPARTAMENTO IN (" + FENLEMEXUtils.SQLHigenizaInParametroInt(providenciaComprador.Departamentos, "Departamentos", ",", ",") + ")";
            }

            if (!string.IsNullOrEmpty(providenciaComprador.CodigoFabricante))
            {
                // No wildcards are added here, so any % must already be in CodigoFabricante.
                strSql += " AND PIE.ITEM_ESTOQUE_PUB LIKE :CodigoFabricante";
            }

            if (!string.IsNullOrEmpty(providenciaComprador.PlacaContato))
            {
                // The plate filter uses the attendance's PLACA, not the OFS vehicle-sheet plate
                // that is selected as Placa.
                strSql += " AND ATE.PLACA = :PlacaContato";
            }

            if (!(string.IsNullOrWhiteSpace(providenciaComprador.NumerosOS)))
            {
                strSql += " AND OFI.NRO_OS IN (" + FENLEMEXUtils.SQLHigenizaInParametroInt(providenciaComprador.NumerosOS, "NumerosOS", ",", ",") + ")";
            }

            // Both bounds give an inclusive range (10 and 50 keep prices from 10 to 50). Only the
            // start bound gives an exact price match. Only the end bound adds no price filter.
            if (providenciaComprador.ValorAuxInicial.HasValue && providenciaComprador.ValorAuxFinal.HasValue)
            {
                strSql += @" AND PIE.PRECO_PUBLICO_ATUAL >= :ValorAuxInicial 
                                AND PIE.PRECO_PUBLICO_ATUAL <= :ValorAuxFinal ";   
            }
            else if (providenciaComprador.ValorAuxInicial.HasValue)
            {
                strSql += " AND PIE.PRECO_PUBLICO_ATUAL = :ValorAuxInicial"; 
            }

            if (providenciaComprador.DataInicial.HasValue)
            {
                // DataInicial is compared for equality with DTA_INCLUSAO, not used as the start of
                // a range.
                strSql += " AND OPP.DTA_INCLUSAO = :DataInicial";
            }

            if (!string.IsNullOrEmpty(providenciaComprador.ClienteNome))
            {
                strSql += " AND CLI.NOME LIKE :ClienteNome";
            }
            // TipoNota 0 keeps items with stock available in other dealerships, 1 keeps items with
            // none, and 2 or any other value adds no filter. The subquery repeats the QtdeFilial
            // formula because a select-list alias cannot be referenced in WHERE, and QtdeFilial
            // exists only in non-report mode anyway.
            if (providenciaComprador.TipoNota != 2)
            {
                if (providenciaComprador.TipoNota == 0)
                {
                    strSql += @" AND (SELECT COALESCE(SUM(((PI2.QTD_CONTABIL) - 
                                     (PI2.QTD_NEGOCIACAO + PI2.QTD_BOUTIQUE + PI2.QTD_ALOCADA +  
                                      PI2.QTD_ORCADA + PI2.QTD_LITIGIO + PI2.QTD_TERCEIROS + 
                                      PI2.QTD_CONFERENCIA + PI2.QTD_COMPROMETIDA))) ,0) FROM PEC_ITEM_REVENDA PI2 
                                      WHERE OPP.EMPRESA = PI2.EMPRESA 
                                      AND OPP.REVENDA <> PI2.REVENDA 
                                      AND OPP.ITEM_ESTOQUE = PI2.ITEM_ESTOQUE) > 0 ";
                }
                else if (providenciaComprador.TipoNota == 1)
                {
                    strSql += @" AND (SELECT COALESCE(SUM(((PI2.QTD_CONTABIL) - 
                                     (PI2.QTD_NEGOCIACAO + PI2.QTD_BOUTIQUE + PI2.QTD_ALOCADA + 
                                      PI2.QTD_ORCADA + PI2.QTD_LITIGIO + PI2.QTD_TERCEIROS + 
                                      PI2.QTD_CONFERENCIA + PI2.QTD_COMPROMETIDA))) ,0) FROM PEC_ITEM_REVENDA PI2 
                                      WHERE OPP.EMPRESA = PI2.EMPRESA 
                                      AND OPP.REVENDA <> PI2.REVENDA 
                                      AND OPP.ITEM_ESTOQUE = PI2.ITEM_ESTOQUE) = 0 ";
                }
            }

            // This filter is applied only for Selrozo, because the TCE and TDS2 aliases exist only
            // in the Selrozo form of the base query.
            if (FENLEMEXMarcas.VerificaMarca(marca, "TOYO") && (providenciaComprador.ItensIncorporados != 84))
            {
                // ItensIncorporados 83 keeps items whose INCORPORADO expression is 'S', 78 keeps
                // those with 'N', and 84 or any other value adds no filter.
                if (providenciaComprador.ItensIncorporados == 83)
                {
                    strSql += @" AND 'S' = COALESCE(TCE.FAZ_SUGESTAO,COALESCE(TDS2.INCORPORADO,'N'))";
                }
                if (providenciaComprador.ItensIncorporados == 78)
                {
                    strSql += @" AND 'N' = COALESCE(TCE.FAZ_SUGESTAO,COALESCE(TDS2.INCORPORADO,'N'))";
                }
            }

            // With no dealership chosen, permission function 533 decides whether the whole company
            // is listed. Without it, and whenever a dealership is chosen, the list is limited to
            // :RevendaSelecionada.
            if (providenciaComprador.RevendaSelecionada == 0)
            {
                if (new FuncoesGerais().PermissaoFuncao(providenciaComprador.Usuario, 533))
                {
                    filtrosComplementar += " AND OPP.EMPRESA = :Empresa";
                }
                else
                {
                    filtrosComplementar += @" AND OPP.EMPRESA = :Empresa 
                                AND OPP.REVENDA = :RevendaSelecionada ";
                }
            }
            else
            {
                filtrosComplementar += @" AND OPP.EMPRESA = :Empresa 
                                AND OPP.REVENDA = :RevendaSelecionada ";
            }

            // Fonte 0 means any source.
            if (providenciaComprador.Fonte != 0)
            {
                filtrosComplementar += " AND OPP.FONTE = :Fonte";
            }           

            if (providenciaComprador.Contato.HasValue && (providenciaComprador.TodosAtendimentos == 'N'))
            {
                filtrosComplementar = " AND OPP.CONTATO = :Contato " + filtrosComplementar;
            }

            if (providenciaComprador.StatusProvidencia >= 0)
            {
                filtrosComplementar = " AND OPP.STATUS_PROVIDENCIA = :StatusProvidencia " + filtrosComplementar;
            }

            strSql += filtrosComplementar;
            
            return DbContext.ObterLista<ProvidenciaCompradorModel>(strSql, providenciaComprador);
        }                                

        /// <summary>
        /// Extends the contact's attendance data with the item's latest invoice, a readable origin
        /// label and the current replacement cost for the item at the given dealership.
        /// </summary>
        public CacContatoInfoAtendimento ObterInformacoesAtendimento(InformacaoAtendimentoParametros parametros)
        {
            var model = cacContatoModulo.ObterInformacoesAtendimento(parametros);
            model.DadosNota = new FatMovimentoItemModulo().ObterDadosBasicosUltimaNota(parametros.Empresa, parametros.Revenda, parametros.ItemEstoque);

            // Only "P" (Balcão) and "O" (Oficina) are mapped. Any other origin leaves
            // DescricaoOrigem as the contact module returned it.
            switch(model.Origem)
            {
                case "P":
                    model.DescricaoOrigem = "Balcão";
                    break;
                case "O":
                    model.DescricaoOrigem = "Oficina";
                    break;
            }
            // CalculaCustoReposicao computes the cost in code from company, dealership and item.
            // MontaSQLBaseConsultaPecas uses the SQL form of the same cost instead.
            model.PrecoReposicao = Convert.ToDecimal(new FuncoesGerais().CalculaCustoReposicao(parametros.Empresa,
                                            parametros.Revenda, parametros.ItemEstoque));
            return model;
        }

        /// <summary>
        /// Reads one pending item through the base query in non-report mode, so PIR and Disponivel
        /// refer to the item's own dealership. The row is identified by dealership, contact,
        /// counter and item. Requisitar treats a null result as no match.
        /// </summary>
        public ProvidenciaCompradorModel ObterPeca(InformacaoAtendimentoParametros parametros)
        {
            var usuarioRevendaModulo = new GerUsuarioRevendaModulo();
            var usuarioRevenda = usuarioRevendaModulo.GetEmpresaRevendaUsuarioPadrao(parametros.Usuario);            
            var marca = new GerRevendaModulo(parametros.Empresa, usuarioRevenda.Revenda).Marca;

            string strSql = MontaSQLBaseConsultaPecas(marca);
            strSql += @" AND OPP.REVENDA = :Revenda
                           AND OPP.CONTATO = :Contato
                           AND OPP.CONTADOR = :Contador
                           AND OPP.ITEM_ESTOQUE = :ItemEstoque";

            return DbContext.Obter<ProvidenciaCompradorModel>(strSql, parametros);
        }

        /// <summary>
        /// Checks are done before the transaction opens: the item must exist, must not already be
        /// requisitioned, and must have Disponivel of at least Quantidade. For example, Disponivel
        /// 2 against Quantidade 3 throws. All writes then run in one transaction.
        /// </summary>
        public void Requisitar(InformacaoAtendimentoParametros parametros)
        {            
            var peca = ObterPeca(parametros);

            if (peca is null)
            {
                throw new BeltaroException("Nenuhma Peça foi encontrada com os dados informados");
            }

            // The status column is compared with the enum's stored value from ObterValor, not with
            // its name.
            if (peca.StatusProvidencia == MelveLin.Utils.Enums.StProvidenciaEnun.ItemRequisitado.ObterValor())
            {
                throw new BeltaroException("Item já foi requisitado. Não é possível requisitar novamente");
            }
            if (peca.Disponivel < peca.Quantidade)
            {
                throw new BeltaroException("Não foi possível realizar a vinculação. A Peça selecionada não possui quantidade disponível");
            }

            // The user who opened the contact is read before the transaction. A value of 0 or less
            // means nobody is notified.
            int usuarioOpenContato = cacContatoModulo.ObterUsuarioAbriu(parametros.Empresa, parametros.Revenda, parametros.Contato);

            // Every writer below receives this transaction, so a failure in any step rolls back
            // the message, the status change and the allocations together.
            var transaction = DbContext.BeginTrasaction();

            try
            {
                if (usuarioOpenContato > 0)
                {
                    // The message module is built on the same context and transaction, so the
                    // notice is rolled back if a later step fails.
                    var mensagemBanco = new GerMensagemModulo(DbContext, transaction);

                    mensagemBanco.PostGerMensagem(new GerMensagemModel()
                    {
                        DtaMensagem = DateTime.Now,
                        UsuarioOrigem = parametros.Usuario,
                        UsuarioDestino = usuarioOpenContato,
                        Assunto = "CHEGADA DE ITEM PENDENTE",
                        Mensagem = $@"ITEM [{peca.ItemEstoquePub}] 
                                    PENDENTE CONFORME CONTATO [{parametros.Contato}] 
                                    DEU ENTRADA NO ESTOQUE.",
                        Situacao = 'N'
                    });
                }

                var ofiPecaPendenteModulo = new OfiPecaPendenteModulo(DbContext);

                // Status '7' is "ITEM REQUISITADO" in ListarStatusProvidencia, so the check above
                // blocks a second request for the same counter.
                var statusProvidenciaModel = new OfiPecaPendenteStatus()
                {
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Contato = parametros.Contato,
                    ItemEstoque = parametros.ItemEstoque,
                    Contador = parametros.Contador,
                    StatusProvidencia = '7',
                    Providencia = 'V',
                    TipoProvidencia = '1'
                };

                ofiPecaPendenteModulo.AtualizaStatus(statusProvidenciaModel, transaction);

                // The allocated quantity of the parts request is updated only when a request
                // number is given, and NroLancamento must then be set too.
                if (parametros.NroSolicitacao.HasValue)
                {
                    new OfiPecaSolicitadaModulo(this.DbContext).AtualizaQtdAlocada(
                            parametros.Empresa, 
                            parametros.Revenda, 
                            parametros.Contato, 
                            parametros.NroSolicitacao.Value, 
                            parametros.NroLancamento.Value, 
                            transaction);
                }

                // Writing the pending part to the OS also reads NroSolicitacao.Value and
                // NroLancamento.Value, so both must be set whenever NroOs is; otherwise Value
                // throws before the commit and everything is rolled back.
                if (parametros.NroOs.HasValue)
                {
                    new OfiPecaOSModulo(DbContext).GravaPecaPendenteOS(
                            parametros.Empresa, 
                            parametros.Revenda, 
                            parametros.Contato, 
                            parametros.NroSolicitacao.Value, 
                            parametros.NroLancamento.Value, 
                            parametros.NroOs.Value, 
                            transaction);
                }

                DbContext.CommitTransaction(transaction);
            }
            catch 
            {
                // The bare catch rolls back on any exception, and the plain "throw;" rethrows it
                // with its original stack.
                DbContext.RollbackTransaction(transaction);
                throw;
            }
        }
    
        /// <summary>
        /// Ties the pending item to an open purchase-order line for the same item. The order line
        /// must exist and must cover the pending quantity (a pendency of 4 against an ordered 3
        /// throws). Then the linked quantity and the pending item's providence are updated in one
        /// transaction.
        /// </summary>
        public void Vincular(InformacaoAtendimentoParametros parametros)
        {
            var peca = ObterPeca(parametros);
            var itemPedido = new PecItemPedidoModulo().ObterItemPendentePedido(parametros.Empresa, parametros.Revenda, parametros.ItemEstoque, peca.Quantidade);

            if (itemPedido is null)
            {
                throw new BeltaroException("Não foi possível realizar a vinculação.");
            }
            if (itemPedido.QtdePedida < peca.Quantidade)
            {
                throw new BeltaroException("Quantidade do pedido não é suficiente para atender à pendência.");
            }

            var transaction = DbContext.BeginTrasaction();

            try
            {                
                // This writer is built on DbContext, unlike the lookup above, so its update takes
                // part in the transaction.
                new PecItemPedidoModulo(DbContext)
                    .AtualizaQtdeVinculada(parametros.Empresa, parametros.Revenda, itemPedido.Pedido, parametros.ItemEstoque, peca.Quantidade, transaction);

                // The pending item records the purchase-order number that now covers it.
                new OfiPecaPendenteModulo(DbContext)
                    .AtualizaProvidencia(parametros.Empresa, parametros.Revenda, parametros.Contato, parametros.ItemEstoque, itemPedido.Pedido, transaction);

                DbContext.CommitTransaction(transaction);
            }
            catch
            {
                DbContext.RollbackTransaction(transaction);
                throw;
            }
        }
    
        /// <summary>
        /// The transaction opens before any read, so failures while reading the opener or the
        /// seller also go through the rollback. The steps are: optional lost-sale records, status
        /// change to cancelled, and a notice to the requester.
        /// </summary>
        public void Cancelar(CancelarParametros parametros)
        {
            var transaction = DbContext.BeginTrasaction();
            // The notice's first line is "PECA" unless a cancellation reason is recorded below.
            string mensagemCancelar = "PECA";
            try
            {
                var usuarioOpenContato = cacContatoModulo.ObterUsuarioAbriu(parametros.Empresa, parametros.Revenda, parametros.Contato);
                var vendedor = new FatVendedorModulo().ObterVendedor(parametros.Empresa, parametros.Revenda, usuarioOpenContato);

                // Lost sales are recorded only when a reason is mandatory and one was chosen
                // (Motivo > 0). Each counter line of this contact and item produces one lost-sale
                // row.
                if (parametros.ObrigaMotivo && parametros.Motivo > 0)
                {
                    mensagemCancelar = parametros.DesMotivo;

                    var pecaBalcaoModulo = new PecPecaBalcaoModulo();
                    var itensParaVendaPerdida = pecaBalcaoModulo.ListaPecaBalcaoNroAtendimento(parametros.Empresa, parametros.Revenda, parametros.Contato, parametros.ItemEstoque);

                    foreach (var item in itensParaVendaPerdida)
                    {
                        // The competitive price is the unit price minus the discount; e.g. 100 -
                        // 15 = 85. The seller comes from the user who opened the contact.
                        var vendaPerdida = new PecVendaPerdidaModel()
                        {
                            Empresa = parametros.Empresa,
                            Revenda = parametros.Revenda,
                            Contato = parametros.Contato,
                            ItemEstoque = parametros.ItemEstoque,
                            DtaVendaPerdida = DateTime.Now,
                            Motivo = parametros.Motivo,
                            Quantidade = Convert.ToInt32(item.Quantidade),
                            Departamento = parametros.Departamento,
                            Vendedor = vendedor.Value,
                            Usuario = parametros.Usuario,
                            PrecoPublico = item.ValUnitario,
                            PrecoCompetitivo = item.ValUnitario - item.ValDesconto,
                            Descricao = "VENDA PERDIDA " + parametros.DesMotivo
                        };
                        new PecVendaPerdidaModulo(DbContext).RegistraVendaPerdida(vendaPerdida, transaction);
                    }
                }

                var ofiPecaPendenteModulo = new OfiPecaPendenteModulo(DbContext);

                var statusProvidenciaModel = new OfiPecaPendenteStatus()
                {
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Contato = parametros.Contato,
                    ItemEstoque = parametros.ItemEstoque,
                    Contador = parametros.Contador,
                    StatusProvidencia = '9',
                    Providencia = 'I',
                    TipoProvidencia = '9'
                };

                // Status '9' is "CANCELADO" in ListarStatusProvidencia.
                ofiPecaPendenteModulo.AtualizaStatus(statusProvidenciaModel, transaction);

                int? usuarioSolicitante = parametros.UsuarioSolicitante;
                // The double negation means "if null": without a requesting user, the notice goes
                // to the user who opened the contact.
                if (!(usuarioSolicitante is not null))
                {
                    usuarioSolicitante = usuarioOpenContato;
                }

                string textoNroOs = string.Empty;
                // The OS line is filled only when an OS number exists, so it stays empty
                // otherwise.
                if (parametros.NroOS != null)
                {
                    textoNroOs = $"Nro. O.S.: {parametros.NroOS}";
                }

                var mensagemBaseModulo = new GerMensagemModulo(DbContext, transaction);

                // The notice holds the reason (or "PECA"), the item code and description, the
                // requested quantity, the contact and, when present, the OS number.
                var mensagem = new GerMensagemModel()
                {
                    DtaMensagem = DateTime.Now,
                    UsuarioOrigem = parametros.Usuario,
                    UsuarioDestino = usuarioSolicitante.Value,
                    Assunto = "PROVIDÊNCIA DE COMPRA CANCELADA",
                    Mensagem = $@"{mensagemCancelar} #13#10 
                                  ITEM: {parametros.ItemEstoquePub} - {parametros.DesItemEstoque} #13#10 
                                  QUANTIDADE SOLICITADA: {parametros.Quantidade} #13#10
                                  CONTATO: {parametros.Contato} #13#10  
                                  {textoNroOs}",
                    Situacao = 'N'
                };

                mensagemBaseModulo.PostGerMensagem(mensagem);

                DbContext.CommitTransaction(transaction);

            }
            catch
            {
                DbContext.RollbackTransaction(transaction);
                throw;
            }           
        }  
        
        /// <summary>
        /// Runs in two calls when an order already exists. Example: an existing order 120 and no
        /// answer throws a 208 dialog; answer "S" keeps 120; answer "N", or no existing order,
        /// reserves a new number. The providence must then be open or awaiting purchase. The order
        /// header is created only when parametros.OrdemCompra is 0; the item line and status change
        /// are always written, all in one transaction.
        /// </summary>
        public void Comprar(ComprarParametros parametros)
        {
            // Looks for an order already created for this contact, filtered by the providence's
            // status; 0 means none.
            var ordemCompraGerada = new PecOrdemCompraModulo()
                                            .ObterCodigoOrdemCompra(parametros.Empresa, parametros.Revenda, parametros.Contato, parametros.StatusProvidencia);
            
            if(ordemCompraGerada > 0 && 
              (string.IsNullOrEmpty(parametros.PerguntaIncluirOrdemCompraContato)))
            {
                var dialogModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Já existe uma ordem de compra para o contato.\n\r" +
                        "\nIncluir o item na OC já existente ?");
                
                // Status 208 and confirmationDialogResult carry the question to the client, which
                // sends the answer back in PerguntaIncluirOrdemCompraContato.
                throw new BeltaroException("Operação necessita de confirmação",
                                    confirmationDialogResult: dialogModel,
                                    httpStatusCode: 208);
            }
            
            // A new order number is reserved on "N", or on no answer when no order exists yet.
            // On "S", the number of the existing order is kept.
            if (parametros.PerguntaIncluirOrdemCompraContato == "N" || string.IsNullOrEmpty(parametros.PerguntaIncluirOrdemCompraContato))
            {
                // With no answer this runs only when no order exists. With "N" it always reserves
                // a new number, even though an order exists.
                if(ordemCompraGerada == 0 || parametros.PerguntaIncluirOrdemCompraContato == "N")
                {
                    // Reserves the next ORDEM_COMPRA number of PEC_ORDEM_COMPRA for this company
                    // and dealership.
                    ordemCompraGerada = new FuncoesGerais(DbContext).BuscaProximoNumero(parametros.Empresa, parametros.Revenda,
                    "PEC_ORDEM_COMPRA", "ORDEM_COMPRA", 1, "");
                }
            }

            if (parametros.StatusProvidencia != MelveLin.Utils.Enums.StProvidenciaEnun.EmAberto.ObterValor() &&
                parametros.StatusProvidencia != MelveLin.Utils.Enums.StProvidenciaEnun.AguardCompra.ObterValor())
            {
                throw new BeltaroException($@"Processo de compra não pode ser realizado pois a
                                           providência está com o status {parametros.StatusProvidencia}");
            }

            var transaction = DbContext.BeginTrasaction();

            try
            {
                var pecaCompra = new PecPecaOrdemCompraModulo(DbContext);
                var ofiPecaPendenteModulo = new OfiPecaPendenteModulo(DbContext);

                // OrdemCompra 0 means a new header is created with ordemCompraGerada. Otherwise
                // the item is added to the order the caller passed, and ordemCompraGerada is not
                // used.
                if (parametros.OrdemCompra == 0)
                {
                    var pecOrdemCompraModulo = new PecOrdemCompraModulo(DbContext);
                    // A contact with no origin is treated as 'O'.
                    var origem = new OfiAtendimentoModulo().RetornaOrigemContato(parametros.Empresa, parametros.Revenda, parametros.Contato) ?? 'O';

                    // Contact origin 'P' is stored on the order as 'B'.
                    if (origem == 'P') origem = 'B';

                    // DemandaCriada is set to "S" only when the counter module reports "S"; any
                    // other answer stores null.
                    var ordemCompra = new PecOrdemCompraModel()
                    {
                        Empresa = parametros.Empresa,
                        Revenda = parametros.Revenda,
                        Contato = parametros.Contato,
                        OrdemCompra = ordemCompraGerada,
                        Cotacao = null,
                        ToySugestao = null,
                        DtaOrdemCompra = DateTime.Now,
                        Origem = origem,
                        Tipo = 'E',
                        Situacao = 'N',
                        DemandaCriada = new PecPecaBalcaoModulo().VerificaDemandaCriada(parametros.Empresa, parametros.Revenda, parametros.Contato) == "S" ? "S" : null,
                    };

                    pecOrdemCompraModulo.GravarPecOrdemCompra(ordemCompra, transaction);
                    // The number is copied back so that the item line below points to the header
                    // just written.
                    parametros.OrdemCompra = ordemCompra.OrdemCompra;
                }

                // The quantity informed and the quantity ordered start out equal.
                var pecaOrdemCompra = new PecPecaOrdemCompraModel()
                {
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Contato = parametros.Contato,
                    OrdemCompra = parametros.OrdemCompra,
                    ItemEstoque = parametros.ItemEstoque,
                    Quantidade = parametros.Quantidade,
                    QtdeInformada = parametros.Quantidade
                };

                pecaCompra.GravarPecPecaOrdemCompra(pecaOrdemCompra, transaction);
                
                // Status '3' is "RECEBENDO COMPRA" in ListarStatusProvidencia.
                var statusProvidenciaModel = new OfiPecaPendenteStatus()
                {
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Contato = parametros.Contato,
                    ItemEstoque = parametros.ItemEstoque,
                    Contador = parametros.Contador,
                    StatusProvidencia = '3',
                    Providencia = 'E',
                    TipoProvidencia = '5'
                };
                ofiPecaPendenteModulo.AtualizaStatus(statusProvidenciaModel, transaction);

                DbContext.CommitTransaction(transaction);
            }
            catch
            {
                DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        /// <summary>
        /// Builds the screen legend from three enums: colours, providence letters and statuses.
        /// Each entry's code is the enum member's name (ToString) and its meaning comes from
        /// ObterDescricao, in the order the entries are added here.
        /// </summary>
        public LegendaProvidenciaModel ObterLegenda()
        {
            var listaLegenda = new LegendaProvidenciaModel
            {
                CorProvidencia = new List<CorProvidenciaModel>()
            };

            listaLegenda.CorProvidencia.Add(new CorProvidenciaModel()
            {
                Cor = Utils.Enums.CorProvidenciaEnun.Verde.ToString(),
                Significado = Utils.Enums.CorProvidenciaEnun.Verde.ObterDescricao()
            });
            listaLegenda.CorProvidencia.Add(new CorProvidenciaModel()
            {
                Cor = Utils.Enums.CorProvidenciaEnun.Azul.ToString(),
                Significado = Utils.Enums.CorProvidenciaEnun.Azul.ObterDescricao()
            });
            listaLegenda.CorProvidencia.Add(new CorProvidenciaModel()
            {
                Cor = Utils.Enums.CorProvidenciaEnun.Preto.ToString(),
                Significado = Utils.Enums.CorProvidenciaEnun.Preto.ObterDescricao()
            });
            listaLegenda.CorProvidencia.Add(new CorProvidenciaModel()
            {
                Cor = Utils.Enums.CorProvidenciaEnun.Vermelho.ToString(),
                Significado = Utils.Enums.CorProvidenciaEnun.Vermelho.ObterDescricao()
            });
            listaLegenda.CorProvidencia.Add(new CorProvidenciaModel()
            {
                Cor = Utils.Enums.CorProvidenciaEnun.Cinza.ToString(),
                Significado = Utils.Enums.CorProvidenciaEnun.Cinza.ObterDescricao()
            });

            // The providence list covers the letters I, V, E and C.
            listaLegenda.PrvProvidencia = new List<PrvProvidenciaModel>();
            listaLegenda.PrvProvidencia.Add(new PrvProvidenciaModel()
            {
                Prv = Utils.Enums.PrvProvidenciaEnun.I.ToString(),
                Significado = Utils.Enums.PrvProvidenciaEnun.I.ObterDescricao()
            });
            listaLegenda.PrvProvidencia.Add(new PrvProvidenciaModel()
            {
                Prv = Utils.Enums.PrvProvidenciaEnun.V.ToString(),
                Significado = Utils.Enums.PrvProvidenciaEnun.V.ObterDescricao()
            });
            listaLegenda.PrvProvidencia.Add(new PrvProvidenciaModel()
            {
                Prv = Utils.Enums.PrvProvidenciaEnun.E.ToString(),
                Significado = Utils.Enums.PrvProvidenciaEnun.E.ObterDescricao()
            });
            listaLegenda.PrvProvidencia.Add(new PrvProvidenciaModel()
            {
                Prv = Utils.Enums.PrvProvidenciaEnun.C.ToString(),
                Significado = Utils.Enums.PrvProvidenciaEnun.C.ObterDescricao()
            });

            // The status list is in the order the legend shows it.
            listaLegenda.StProvidencia = new List<StProvidenciaModel>();
            listaLegenda.StProvidencia.Add(new StProvidenciaModel()
            {
                St = Utils.Enums.StProvidenciaEnun.EmAberto.ToString(),
                Significado = Utils.Enums.StProvidenciaEnun.EmAberto.ObterDescricao()
            });
            listaLegenda.StProvidencia.Add(new StProvidenciaModel()
            {
                St = Utils.Enums.StProvidenciaEnun.AguardTransf.ToString(),
                Significado = Utils.Enums.StProvidenciaEnun.AguardTransf.ObterDescricao()
            });
            listaLegenda.StProvidencia.Add(new StProvidenciaModel()
            {
                St = Utils.Enums.StProvidenciaEnun.AguardReceb.ToString(),
                Significado = Utils.Enums.StProvidenciaEnun.AguardReceb.ObterDescricao()
            });
            listaLegenda.StProvidencia.Add(new StProvidenciaModel()
            {
                St = Utils.Enums.StProvidenciaEnun.AguardCompra.ToString(),
                Significado = Utils.Enums.StProvidenciaEnun.AguardCompra.ObterDescricao()
            });
            listaLegenda.StProvidencia.Add(new StProvidenciaModel()
            {
                St = Utils.Enums.StProvidenciaEnun.Concluida.ToString(),
                Significado = Utils.Enums.StProvidenciaEnun.Concluida.ObterDescricao()
            });
            listaLegenda.StProvidencia.Add(new StProvidenciaModel()
            {
                St = Utils.Enums.StProvidenciaEnun.ItemRecebido.ToString(),
                Significado = Utils.Enums.StProvidenciaEnun.ItemRecebido.ObterDescricao()
            });
            listaLegenda.StProvidencia.Add(new StProvidenciaModel()
            {
                St = Utils.Enums.StProvidenciaEnun.ItemDevolvido.ToString(),
                Significado = Utils.Enums.StProvidenciaEnun.ItemDevolvido.ObterDescricao()
            });
            listaLegenda.StProvidencia.Add(new StProvidenciaModel()
            {
                St = Utils.Enums.StProvidenciaEnun.ItemCancelado.ToString(),
                Significado = Utils.Enums.StProvidenciaEnun.ItemCancelado.ObterDescricao()
            });

            return listaLegenda;
        }

        /// <summary>
        /// Runs ListarPecas with the same filter, so filtro.Relatorio decides the columns. It then
        /// fills UltimoFornecedor for each listed item with the supplier of its most recent
        /// purchase and passes the list and a header to RelatorioProvidenciaCompradorModulo, which
        /// produces the bytes.
        /// </summary>
        public byte[] GerarRelatorio(ProvidenciaCompradorFiltroModel filtro)
        {
            var listaProvidencias = new ProvidenciaCompradorModulo().ListarPecas(filtro);   
            
            var relatorioDados = new RelatorioDadosGeralModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                NomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(filtro.Usuario),
                NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(filtro.Empresa, filtro.Revenda)
            };

            // Every code gets a leading comma; items 12, 15, 12 give ",12,15,12". The first comma
            // is then removed and duplicates are dropped, leaving 12 and 15 for a single supplier
            // query.
            string listaCodigoPecas = listaProvidencias
                        .Aggregate("", (current, peca) => current + ("," + peca.ItemEstoque.ToString()));

            var arrayCodigoPecas = RetornaListaCodigosUnicos(listaCodigoPecas.ReplaceFirstInfra(",", ""));

            var ultimasNotas = new FatMovimentoItemModulo().ObterUltimoFornecedorPecas(filtro.Empresa, filtro.Revenda, string.Join(",", arrayCodigoPecas));

            foreach (var codigo in arrayCodigoPecas)
            {
                // When the supplier query returns null, notas is null and the null-conditional
                // Count check below skips the item.
                var notas = ultimasNotas != null ? ultimasNotas.Where(p => p.ItemEstoque == int.Parse(codigo)).ToList() : null;

                if (notas?.Count > 0)
                {
                    // The latest purchase wins. OrderByDescending is stable, so ties keep the
                    // query's order.
                    var ultimaNota = notas.OrderByDescending(p => p.DtaUltimaCompra).First();
                    // Every pending row for the item receives the same supplier name.
                    listaProvidencias.Where(p => p.ItemEstoque == int.Parse(codigo)).ToList().ForEach(p => p.UltimoFornecedor = ultimaNota.NomeUltimoFornecedor);
                }
            }

            var relatorioCompra = new RelatorioProvidenciaCompradorModulo(listaProvidencias, relatorioDados);

            var file = relatorioCompra.GeraRelatorio();

            return file;
        }

        /// <summary>
        /// Removes all spaces, splits on commas and keeps each code once in first-seen order; " 3,
        /// 5,3" gives "3" and "5". Empty segments are kept, so "1,,2" gives "1", "" and "2".
        /// </summary>
        public string[] RetornaListaCodigosUnicos(string listaCodigos)
        {
            listaCodigos = listaCodigos.Replace(" ", "");
            return listaCodigos.Split(',').Distinct().ToArray();
        }

        /// <summary>
        /// A fixed list for the status picker. -1 means all statuses, which ListarPecas honours by
        /// skipping the filter for negative values.
        /// </summary>
        public List<StatusProvidenciaModel> ListarStatusProvidencia()
        {
            return new List<StatusProvidenciaModel>
            {
                new StatusProvidenciaModel{ StatusProvidencia = -1, DesStatus = "TODOS" },
                new StatusProvidenciaModel{ StatusProvidencia = 0, DesStatus = "EM ABERTO" },
                new StatusProvidenciaModel{ StatusProvidencia = 1, DesStatus = "CONFIRMADO TRANSFERÊNCIA" },
                new StatusProvidenciaModel{ StatusProvidencia = 2, DesStatus = "RECEBENDO TRANSFERÊNCIA" },
                new StatusProvidenciaModel{ StatusProvidencia = 3, DesStatus = "RECEBENDO COMPRA" },
                new StatusProvidenciaModel{ StatusProvidencia = 4, DesStatus = "PROVIDÊNCIA CONCLUÍDA" },
                new StatusProvidenciaModel{ StatusProvidencia = 5, DesStatus = "ITEM RECEBIDO" },
                new StatusProvidenciaModel{ StatusProvidencia = 6, DesStatus = "NÃO UTILIZADO" },
                new StatusProvidenciaModel{ StatusProvidencia = 7, DesStatus = "ITEM REQUISITADO" },
                new StatusProvidenciaModel{ StatusProvidencia = 8, DesStatus = "DEVOLVIDO AO ESTOQUE" },
                new StatusProvidenciaModel{ StatusProvidencia = 9, DesStatus = "CANCELADO" }
            };
        }

        /// <summary>
        /// Turns selected purchase orders into a response for the order-generation step. When
        /// exactly one order is selected and another order holds the same item, it first asks
        /// whether to include those orders too. With the Selrozo brand it also adds the result of
        /// the order-type check.
        /// </summary>
        public ResponsePedidoProvidenciaModel Pedido(int empresa, int revenda, string selecionados,
          string abriuConfirmationDialog, IToyDemandaSemanaModulo toyDemandaSemanaModulo)
        {
            if (string.IsNullOrEmpty(selecionados))
            {
                throw new BeltaroException("Nenhuma Ordem de Compra foi selecionada.");
            }

            PecOrdemCompraModulo ordemCompraBanco = new PecOrdemCompraModulo();

            // int.Parse throws a FormatException for any non-numeric entry, including an empty
            // segment.
            List<int> ordensCompraSelecionadas = RetornaListaCodigosUnicos(selecionados).Select(int.Parse).ToList();

            // The filters are passed as SQL fragments. Empresa and revenda are integers written
            // into the text, and the selection goes through SQLHigenizaInParametroInt.
            var pecasOrdensCompra = new PecPecaOrdemCompraModulo().RetornaPecPecaOrdemCompra($" EMPRESA = {empresa}",
                $" REVENDA = {revenda}",
                " ORDEM_COMPRA IN (" + FENLEMEXUtils.SQLHigenizaInParametroInt(selecionados, "selecionados", ",", ",") + ")");

            ResponsePedidoProvidenciaModel retorno = new ResponsePedidoProvidenciaModel();
            foreach (var pecaOrdemCompra in pecasOrdensCompra)
            {
                // Other orders holding this line's item are looked up one line at a time.
                List<int> ordensCompraMesmaPeca = ordemCompraBanco.ListarOrdensCompraMesmaPeca(empresa, revenda, pecaOrdemCompra.OrdemCompra, pecaOrdemCompra.ItemEstoque);

                // The question is asked only for a single selected order and only before the
                // dialog has been answered, so a selection of several orders never triggers it.
                if (ordensCompraMesmaPeca.Count > 0 && ordensCompraSelecionadas.Count == 1 &&
                    string.IsNullOrEmpty(abriuConfirmationDialog))
                {
                    string listaComprasMesmoItem = string.Join(",", ordensCompraMesmaPeca);

                    var dialogModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao(string.Format("A(s) Ordem(ns) de Compra [{0}] possui(em) o mesmo item da Ordem de " +
                        "Compra selecionada, deseja marcá-la antes de gerar o pedido?", listaComprasMesmoItem));

                    // The dialog carries other orders followed by the selected one; e.g. others
                    // 101 and 105 with selected 100 give "101,105,100", ready to be sent back as
                    // the new selection.
                    ordensCompraMesmaPeca.AddRange(ordensCompraSelecionadas);

                    dialogModel.InformacoesComplementares = string.Join(",", ordensCompraMesmaPeca);

                    throw new BeltaroException("Operação necessita de confirmação",
                                        confirmationDialogResult: dialogModel,
                                        httpStatusCode: 208);
                }

                // This is overwritten on every line, so it ends with the contact of the last line,
                // or stays at its default when there are none.
                retorno.Contato = pecaOrdemCompra.Contato;
            }

            // The selected orders are sent to the Selrozo order-type check only when the
            // dealership's brand code is exactly "TOYO".
            if (ordensCompraSelecionadas.Count > 0 && new GerRevendaModulo().ObterMarca(empresa, revenda) == "TOYO")
            {
                // The order-type check receives the parsed, de-duplicated numbers, while
                // OrdensCompraSelecionadas below echoes the raw text as received.
                retorno.RetornoTipoPedidoSelrozo = ordemCompraBanco.VerificaOrdemComprasTipoPedidoSelrozo(empresa, revenda, ordensCompraSelecionadas, toyDemandaSemanaModulo);
            }
            retorno.OrdensCompraSelecionadas = selecionados;
            return retorno;
        }
    }
}
