/*
 * Validates and stores a vehicle's sale report data, saves proposal comments, checks which client
 * and model registration fields are still missing for myLorneren, and writes "retorno" entries for
 * a proposal negotiation into VEI_RETORNO and VEI_RETORNO_CONTA. GravaRetorno loads the revenda
 * parameters and the negotiation, then calls GravaRetornoFin once for each financing return whose
 * account is configured and whose value is positive, and calls GravaRetornoBonus when the vehicle
 * has a positive bonus. GravaTaxaCartao asks InicializaTaxaCartao whether a card administrator fee
 * applies, then calls GravaRetornoFin for each payment with a card cost. GravaRetornoFin opens,
 * commits or rolls back its own transaction only when the caller passes none. GravaRetornoBonus
 * picks the next sequence or reuses an existing one, then recomputes the return total from its
 * account lines.
 */
using System;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class ManutencaoPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Checks the instalment count against the sale modality before forwarding both to
        /// veiVeiculoModulo.AtualizarInformeVenda. Example: modality 2 with 0 instalments is stored
        /// with a null count, while modality 4 with 0 instalments throws a 412 error.
        /// </summary>
        public void VerificaInformeVenda(int empresa, string veiculo, int? modalidadeVenda = null, int? qtdParcelas = null)
        {
            // The explicit null test is needed because a lifted comparison such as qtdParcelas < 1
            // is false when qtdParcelas is null.
            if (modalidadeVenda == 4 && (qtdParcelas < 1 || qtdParcelas == null))
            {
                throw new BeltaroException("Para a modalidade de venda CNH, a quantidade de parcelas precisa ser maior do que 0. Corrija e grave novamente a proposta", null, 412);
            }
            // For modality 4 this branch can no longer see 0, because that case has already thrown
            // above.
            if (qtdParcelas == 0)
            {
                qtdParcelas = null;
            }
            veiVeiculoModulo.AtualizarInformeVenda(empresa, veiculo, modalidadeVenda, qtdParcelas);
        }

        /// <summary>
        /// Overwrites COMENTARIOS on the proposal identified by empresa, revenda and proposta, and
        /// uses the affected row count to tell whether the proposal exists.
        /// </summary>
        public string SalvaObservacoes(int empresa, int revenda, int proposta, string observacao)
        {
            int wRetorno = DbContext.Execute(@" UPDATE VEI_PROPOSTA set COMENTARIOS = :observacao
                                                  where EMPRESA = :empresa
                                                    and REVENDA = :revenda
                                                    and PROPOSTA = :proposta", new { observacao, empresa, revenda, proposta });
            // Zero affected rows means no VEI_PROPOSTA row has this key, so nothing was saved and
            // a 412 error is raised instead of the confirmation text.
            if (wRetorno > 0)
            {
                return "Observação gravada!";
            }
            else
            {
                throw new BeltaroException("Esta proposta ainda não foi gerada.", null, 412);
            }
        }
        /// <summary>
        /// tipo 'C' checks only the client, 'M' only the model and 'A' both; any other character
        /// checks nothing. Returns null when nothing is missing, otherwise a heading followed by
        /// the client section and then the model section.
        /// </summary>
        public string VerificaDadosMyLorneren(int empresa, string modelo, int cliente, Char tipo = 'A', DbTransaction conexao = null)
        {
            string retorno = null;
            string wRetClient = "";
            string wRetModelo = "";
            string wComando;

            if (tipo == 'C' || tipo == 'A')
            {
                // A client code of zero or less skips the client lookup entirely.
                if (cliente > 0)
                {
                    wComando = @"select FPF.CARTEIRA_HABILITACAO, 
                                       FPF.CARTEIRA_HABILITACAO_CATEG, 
                                       FPF.IDENTIDADE, 
                                       FPF.ORGAO_EXPEDIDOR_ID 
                                from FAT_CLIENTE FC 
                                    left outer join FAT_PESSOA_FISICA FPF 
                   on (FPF.CLIENTE = FC.CLIENTE)  where FC.CLIENTE = :cliente";
                    // The left join yields a row even when the client has no FAT_PESSOA_FISICA
                    // data, so those fields come back empty rather than removing the row.
                    var wDados = DbContext.ToDictionary(wComando, new { cliente }, conexao);

                    // When the lookup returns null, the line "- Cliente válido" is added to the
                    // client section without the "CADASTRO DO CLIENTE" heading, which is only
                    // added in the else branch.
                    if (wDados == null)
                    {
                        wRetClient += "- Cliente válido";
                    }
                    else
                    {
                        // The licence category is required only when a licence number is present.
                        // Convert.ToInt32 of a null string yields 0, so a missing category counts
                        // as 0 and is reported.
                        if (!string.IsNullOrEmpty(wDados["CARTEIRA_HABILITACAO"]?.ToString()))
                        {
                            if (Convert.ToInt32(wDados["CARTEIRA_HABILITACAO_CATEG"]?.ToString()) == 0)
                            {
                                wRetClient += "- Categoria da Carteira de Habilitação \n";
                            }
                        }
                        // The issuing body is required only when an identity number is present.
                        if (!string.IsNullOrEmpty(wDados["IDENTIDADE"]?.ToString()))
                        {
                            if (string.IsNullOrEmpty(wDados["ORGAO_EXPEDIDOR_ID"]?.ToString()))
                            {
                                wRetClient += "- Órgão Expedidor da Identidade \n";
                            }
                        }
                        // The heading is prefixed only when at least one client field was
                        // reported, so a complete record leaves wRetClient empty.
                        if (!string.IsNullOrEmpty(wRetClient))
                        {
                            wRetClient = "CADASTRO DO CLIENTE \n " + wRetClient;
                        }
                    }
                }
            }

            if (tipo == 'M' || tipo == 'A')
            {
                // An empty or null model code skips the model lookup.
                if (!string.IsNullOrEmpty(modelo))
                {
                    wComando = @"select CODIGO_MODELO_MYHONDA 
                            from VEI_MODELO 
                                 where EMPRESA = :empresa
                                  and MODELO  = :modelo ";

                    var wDados = DbContext.ToDictionary(wComando, new { empresa, modelo }, conexao);

                    if (wDados == null)
                    {
                        wRetModelo += "- Modelo de Veículo válido";
                    }
                    else
                    {
                        // Only CODIGO_MODELO_MYHONDA is checked for the model; an empty value is
                        // reported as the missing myLorneren model code.
                        if (string.IsNullOrEmpty(wDados["CODIGO_MODELO_MYHONDA"]?.ToString()))
                        {
                            wRetModelo += "- Código do modelo no myLorneren \n";
                        }

                        if (!string.IsNullOrEmpty(wRetModelo))
                        {
                            wRetModelo = "CADASTRO DO MODELO \n" + wRetModelo;
                        }
                    }
                }
            }

            // Example: a client with a licence but category 0 and a model without the code produce
            // the common heading, then "CADASTRO DO CLIENTE" with the category line, then
            // "CADASTRO DO MODELO" with the model code line.
            if (!string.IsNullOrEmpty(wRetClient) || !string.IsNullOrEmpty(wRetModelo))
            {
                retorno = "Verificar informação(ões) para o myLorneren: \n " + wRetClient + wRetModelo;
            }

            return retorno;
        }

        /// <summary>
        /// Reads the administrator fee percentage of the FIN_BANCO bank linked to a payment
        /// condition that has UTILIZAR_TAXA_CARTAO_CUSTO = 'S' and a nonzero fee. The result always
        /// starts at 0 and false, so no matching row leaves it that way.
        /// </summary>
        private ReturnTaxaCartaoModel InicializaTaxaCartao(int empresa, int cliente, decimal valorPagamento, int? condicao = null, IDbTransaction transaction = null)
        {
            ReturnTaxaCartaoModel resultado = new ReturnTaxaCartaoModel { TaxaCartao = 0, UtilizaTaxaCartaoCusto = false };

            string wQuery = @" select FCP.CONDICAO Condicao,
                               FCP.UTILIZAR_TAXA_CARTAO_CUSTO UtilizarTaxaCartaoCusto, 
                               FB.TAXA_ADMINISTRADORA TaxaAdministradora 
                          from FAT_CONDICAO_PAGAMENTO FCP
                          LEFT JOIN FAT_REF_CONDICAO_BANCO FRCB ON (FCP.EMPRESA = FRCB.EMPRESA and
                                                                   FCP.CONDICAO = FRCB.CONDICAO)
                          LEFT JOIN FIN_BANCO FB on (FRCB.EMPRESA = FB.EMPRESA and
                                                    FRCB.REVENDA = FB.REVENDA and
                                                    FRCB.BANCO = FB.BANCO)
                          LEFT JOIN FAT_CLIENTE FCL on (FCL.CLIENTE = :cliente)
                         where FCP.EMPRESA = :empresa
                           and FCP.UTILIZAR_TAXA_CARTAO_CUSTO = 'S'
                           and FB.TAXA_ADMINISTRADORA <> 0 ";

            // The condicao filter is appended only when a condition is given; the parameter object
            // always carries condicao, even when it is null and unused.
            if (condicao != null)
            {
                wQuery += "   and FCP.CONDICAO = :condicao ";
            }

            wQuery += @" group by FCP.CONDICAO,
                                  FCP.UTILIZAR_TAXA_CARTAO_CUSTO,
                                  FB.TAXA_ADMINISTRADORA";

            var dados = DbContext.Obter<TaxaCartaoModel>(wQuery, new { empresa, cliente, condicao }, transaction);

            // A missing row is turned into a 0 percentage, which skips the amount calculation
            // below.
            decimal percDesconto = Convert.ToDecimal(dados == null ? "0" : dados.TaxaAdministradora);

            double taxaCartao = 0;

            if (percDesconto > 0)
            {
                // The fee amount is the payment times the percentage over 100, passed through
                // CNPUtils.RoundToCNP; only whether it stays positive is used. Example: 1000 at
                // 2.5 percent gives 25 before rounding, which sets UtilizaTaxaCartaoCusto.
                taxaCartao = CNPUtils.RoundToCNP(Convert.ToDouble(valorPagamento * (percDesconto / 100)), -2);

                if (taxaCartao > 0)
                {
                    resultado.UtilizaTaxaCartaoCusto = true;
                }
            }
            // TaxaCartao receives the percentage, not the computed amount, and is set even when
            // UtilizaTaxaCartaoCusto stays false.
            resultado.TaxaCartao = percDesconto;

            return resultado;
        }

  
        /// <summary>
        /// Writes a card fee return only when the parameters name a ContaRetornoTaxaCartao and
        /// InicializaTaxaCartao reports that the fee applies. Condition is passed as null, so any
        /// qualifying condition of the company counts.
        /// </summary>
        private void GravaTaxaCartao(VeiParametroGeralModel parametros, int proposta, int negociacao, int cliente, decimal valorPagamento, IDbTransaction transaction = null)
        {
            decimal? wValTaxaCartao = null;

            // valorPagamento only decides whether the fee applies; the amounts written come from
            // each payment's own ValCustoTaxaCartao.
            ReturnTaxaCartaoModel retorno = InicializaTaxaCartao(parametros.Empresa, cliente, valorPagamento, null, transaction);

            if (parametros.ContaRetornoTaxaCartao != 0 && retorno.UtilizaTaxaCartaoCusto)
            {
                VeiPagamentoModulo veiPagamentoModulo = new VeiPagamentoModulo();
                foreach (var pagamento in veiPagamentoModulo.ObterVeiPagamentos(parametros.Empresa, parametros.Revenda, proposta, negociacao))
                {
                    // Resetting the value on each pass keeps a payment without a card cost from
                    // reusing the previous payment's amount.
                    wValTaxaCartao = null;
                    if (pagamento.ValCustoTaxaCartao > 0)
                    {
                        wValTaxaCartao = Convert.ToDecimal(pagamento.ValCustoTaxaCartao);
                    }

                    if (parametros.ContaRetornoTaxaCartao != 0 && retorno.UtilizaTaxaCartaoCusto)
                    {
                        // A null value compares as false here, so payments without a positive card
                        // cost write nothing.
                        if (wValTaxaCartao > 0)
                        {
                            // TaxaCartao is passed as true, so GravaRetornoFin records the
                            // customer given here as the return's customer, not the financing
                            // company.
                            GravaRetornoFin(parametros.Empresa, parametros.Revenda, proposta, negociacao, parametros.ContaRetornoTaxaCartao,
                                "Taxa de Cartão de Crédito", wValTaxaCartao, cliente, 0, true, transaction);
                        }
                    }
                }

            }

        }
        /// <summary>
        /// Uses the passed model when given, otherwise loads the negotiation. Financing returns are
        /// written only when the negotiation has a Financeira. Each one also needs a nonzero
        /// configured account and a positive value.
        /// </summary>
        private void GravaRetorno(int Empresa, int Revenda, int Proposta, int Negociacao, int Cliente, string Veiculo, string Catalogo, int AnoFab, int AnoMod, int QuantidadePortas, VeiNegociacaoModel model = null, IDbTransaction transaction = null)
        {
            //Chama método para gravar o retorno do bônus
            VeiNegociacaoModulo cNegociacao = new VeiNegociacaoModulo();
            PropostaGeralModulo cPropostaGeral = new PropostaGeralModulo();
            VeiParametroModulo cParametro = new VeiParametroModulo(DbContext);

            // wParams supplies every return account used below, including the bonus account.
            var wParams = cParametro.ObterVeiParametro(Empresa, Revenda, transaction);
            decimal? vComissao;
            var vNegociacao = model == null ? cNegociacao.GetVeiNegociacao(Empresa, Revenda, Proposta, Negociacao) : model;

            if (vNegociacao.Financeira != null)
            {
                // The RETORNO_OUTROS and RETORNO_SEGURO flags of the financing company gate the
                // "outros" and "seguro" returns further down.
                var wDados = DbContext.ToDictionary("SELECT RETORNO_OUTROS, RETORNO_SEGURO FROM FAT_FINANCEIRA\n                  WHERE CLIENTE = :Financeira", new { Financeira = vNegociacao.Financeira }, transaction);

                if ((wParams.Conta ?? 0) != 0 & vNegociacao.ValRetornoFinanc != null & vNegociacao.ValRetornoFinanc > 0)
                {
                    // Only the main financing return carries ValComissaoFin as commission; every
                    // other return below passes 0.
                    vComissao = vNegociacao.ValComissaoFin;
                    GravaRetornoFin(Empresa, Revenda, Proposta, Negociacao, wParams.Conta, "RETORNO FINANCIAMENTO",
                        vNegociacao.ValRetornoFinanc, Cliente, vComissao, false, transaction);
                }
                if ((wParams.ContaRetornoTac ?? 0) != 0 & vNegociacao.ValRetTacFin != null & vNegociacao.ValRetTacFin > 0)
                {
                    GravaRetornoFin(Empresa, Revenda, Proposta, Negociacao, wParams.ContaRetornoTac, "RETORNO FIN. TAC",
                        vNegociacao.ValRetTacFin, Cliente, 0, false, transaction);
                }
                // The "outros" value is stored per instalment, so it is multiplied by QtdParcelas.
                // Example: 50 per instalment over 24 instalments records 1200.
                if ((wParams.ContaRetornoOutros ?? 0) != 0 && Convert.ToString(wDados["RETORNO_OUTROS"]) == "S" & vNegociacao.ValOutrosRetFin != null & vNegociacao.ValOutrosRetFin > 0)
                {
                    GravaRetornoFin(Empresa, Revenda, Proposta, Negociacao, wParams.ContaRetornoOutros, "RETORNO FIN. OUTROS",
                        vNegociacao.ValOutrosRetFin * vNegociacao.QtdParcelas, Cliente, 0, false, transaction);
                }
                if ((wParams.ContaRetornoPlus ?? 0) != 0 & vNegociacao.ValPlusFin != null & vNegociacao.ValPlusFin > 0)
                {
                    GravaRetornoFin(Empresa, Revenda, Proposta, Negociacao, wParams.ContaRetornoPlus, "RETORNO FIN. PLUS", vNegociacao.ValPlusFin,
                        Cliente, 0, false, transaction);
                }
                // The insurance return also requires RETORNO_SEGURO = 'S' on the financing
                // company.
                if ((wParams.ContaRetornoSeguro ?? 0) != 0 && Convert.ToString(wDados["RETORNO_SEGURO"]) == "S" & vNegociacao.ValSeguroFin != null & vNegociacao.ValSeguroFin > 0)
                {
                    GravaRetornoFin(Empresa, Revenda, Proposta, Negociacao, wParams.ContaRetornoSeguro, "RETORNO FIN. SEGURO",
                        vNegociacao.ValSeguroFin, Cliente, 0, false, transaction);
                }
            }

            //Veiculo
            VeiVeiculoModulo cVeiculo = new VeiVeiculoModulo();
            // The bonus is looked for only when the vehicle exists and a nonzero ContaRetornoBonus
            // is configured.
            VeiVeiculoModel vVeiculo = cVeiculo.ObterVeiculo(Empresa, Veiculo);
            if (vVeiculo != null)
            {
                if (wParams.ContaRetornoBonus != null & wParams.ContaRetornoBonus != 0)
                {
                    DateTime vDtaFatFabrica;
                    // Both branches leave vDtaFatFabrica equal to the vehicle's factory invoice
                    // date; the comparison is against the OLE Automation zero date.
                    if (vVeiculo.DtaFatFabrica == DateTime.FromOADate(0))
                    {
                        vDtaFatFabrica = DateTime.FromOADate(0);
                    }
                    else
                    {
                        vDtaFatFabrica = vVeiculo.DtaFatFabrica;
                    }

                    var oficinaModulo = new MelveLin.Oficina.Modulo.OfiFichaSeguimentoModulo();
                    // The follow-up record is found by chassis; a null Edicao is passed on as a
                    // space character.
                    var fichaSeguimento = oficinaModulo.ObterFichaSeguimento(new DTO.Requests.Oficina.FichaSeguimento.ObterFichaSeguimentoRequest() { Chassi = vVeiculo.Chassi });

                    // The bonus value is looked up with the current time as reference date,
                    // together with the vehicle, catalogue, model years and door count.
                    vComissao = new VeiculoCompartilhadoModulo().BuscaValorBonus(vVeiculo.Veiculo, vVeiculo.Chassi, vVeiculo.Modelo, fichaSeguimento.Edicao.GetValueOrDefault(' '), Catalogo, vDtaFatFabrica, DateTime.Now, Empresa, AnoFab, AnoMod, QuantidadePortas, "");
                    if (vComissao > 0)
                    {
                        //Chama a função para comissionar o Cliente com o valor do BÔNUS
                        GravaRetornoBonus(Empresa, Revenda, Proposta, Negociacao, wParams.ContaRetornoBonus, "RETORNO FIN. BONUS",
                            (decimal)vComissao, wParams.ContaRetornoBonus);
                    }
                }
            }
        }

        /// <summary>
        /// Always returns true. Finds the return type of account pContaB in VEI_CONTA_FI, then
        /// either inserts a new return with one credit line ('I') or updates the credit line of an
        /// existing one ('A').
        /// </summary>
        public bool GravaRetornoBonus(int empresa, int revenda, int proposta, int negociacao, int? pContaB, string pDescricaoB, decimal pValorB,
            int? ClienteRetornoBONUS)
        {
            bool wRetornoCorrigir = true;

            int wSequencia = 1;
            string wTipoRetorno;

            Char vOperacao = 'I';
            wTipoRetorno = DbContext.ObterScalar<string>(@"SELECT TIPO_RETORNO FROM VEI_CONTA_FI
                                                                WHERE EMPRESA = :empresa and CONTA = :pContaB", new { empresa, pContaB });

            // MAX(SEQUENCIA) covers every return of the negotiation, whatever its type. When it
            // comes back as 0, incrementing gives 1 and the insert path is kept.
            wSequencia = DbContext.ObterScalar<int>(@"SELECT MAX(SEQUENCIA) SEQUENCIA FROM VEI_RETORNO
                                                        WHERE EMPRESA = :empresa
                                                        AND REVENDA = :revenda
                                                        AND PROPOSTA = :proposta
                                                        AND NEGOCIACAO = :negociacao", new { empresa, revenda, proposta, negociacao });

            wSequencia++;

            // Any existing return makes the sequence greater than 1, which switches to update mode
            // and replaces the sequence with that of a return of the same type that has a credit
            // line on this account. Example: sequences 1 and 2 exist and MAX gives 3, but the
            // lookup may return 2, which is then updated.
            if (wSequencia > 1)
            {
                wSequencia = DbContext.ObterScalar<int>(@"SELECT VRT.SEQUENCIA FROM VEI_RETORNO VRT, VEI_RETORNO_CONTA VRC 
                                                           WHERE VRT.EMPRESA    = :empresa
                                                             AND VRT.REVENDA    = :revenda
                                                             AND VRT.PROPOSTA   = :proposta
                                                             AND VRT.NEGOCIACAO = :negociacao
                                                             AND VRT.TIPO_RETORNO = :vTipoRetorno
                                                             AND VRT.EMPRESA      = VRC.EMPRESA 
                                                             AND VRT.REVENDA      = VRC.REVENDA 
                                                             AND VRT.PROPOSTA     = VRC.PROPOSTA 
                                                             AND VRT.NEGOCIACAO   = VRC.NEGOCIACAO 
                                                             AND VRC.TIPO_LCTO         = 'C'
                                                             AND VRC.CONTA      = :pContaB", new { empresa, revenda, proposta, negociacao, pContaB, vTipoRetorno = wTipoRetorno });
                vOperacao = 'A';
            }

            /*GRAVA CONTA*/
            if (vOperacao == 'I')
            {
                /*INSERT */
                DbContext.Execute(@"INSERT INTO VEI_RETORNO (EMPRESA, REVENDA, PROPOSTA,
                       NEGOCIACAO, SEQUENCIA, TIPO_RETORNO, CLIENTE,
                       VAL_REFERENCIA, VAL_ADIANTAMENTO, VAL_RETORNO,
                       VAL_COMISSAO, DTA_VENCIMENTO, DTA_RECEBIMENTO,
                       VAL_RECEBIDO, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL,
                       TIPO_TRANSACAO, CONTADOR, PER_IRRF, VAL_IRRF,
                       PER_RETORNO, PER_COMISSAO, CONTROLE, VAL_TAC,
                       VAL_TAC_REC, DTA_TAC_REC, NUMERO_NOTA_FISCAL_TAC,
                       SERIE_NOTA_FISCAL_TAC, TIPO_TRANSACAO_TAC,
                       CONTADOR_TAC, OBSERVACAO, SITUACAO, MOTIVO, DTA_LANCAMENTO) 
                VALUES (" + CNPUtils.AddSql(Convert.ToString(empresa), "N") + CNPUtils.AddSql(Convert.ToString(revenda), "N") + CNPUtils.AddSql(Convert.ToString(proposta), "N") + CNPUtils.AddSql(Convert.ToString(negociacao), "N")
                    + CNPUtils.AddSql(Convert.ToString(wSequencia), "N") + CNPUtils.AddSql(Convert.ToString(wTipoRetorno), "A") + CNPUtils.AddSql(Convert.ToString(ClienteRetornoBONUS), "N")
                    + CNPUtils.AddSql("", "F") + CNPUtils.AddSql("", "F") + CNPUtils.AddSql("", "F") + CNPUtils.AddSql("", "F")
                    + CNPUtils.AddSql("", "D") + CNPUtils.AddSql("", "D") + CNPUtils.AddSql("", "F") + CNPUtils.AddSql("", "N") + CNPUtils.AddSql("", "A")
                    + CNPUtils.AddSql("", "A") + CNPUtils.AddSql("", "N") + CNPUtils.AddSql("", "F") + CNPUtils.AddSql("", "F") + CNPUtils.AddSql("", "F")
                    + CNPUtils.AddSql("", "F") + CNPUtils.AddSql("", "A") + CNPUtils.AddSql("", "F") + CNPUtils.AddSql("", "F") + CNPUtils.AddSql("", "D") + CNPUtils.AddSql("", "N")
                    + CNPUtils.AddSql("", "A") + CNPUtils.AddSql("", "A") + CNPUtils.AddSql("", "N") + CNPUtils.AddSql(pDescricaoB, "A") + CNPUtils.AddSql("A", "A") + CNPUtils.AddSql("", "N") + CNPUtils.AddSql(new MelveLin.Infra.Utils.DateTimeBeltaro(DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year, 0, 0, 0).ToString(), "D").ToString() + ")");



                // The account line is a single credit ('C') for the bonus value on pContaB, under
                // the same sequence as the header.
                DbContext.Execute(@"INSERT INTO VEI_RETORNO_CONTA (EMPRESA, REVENDA, PROPOSTA,
                       NEGOCIACAO, SEQUENCIA, CONTA, TIPO_LCTO, VALOR) 
                VALUES (" + CNPUtils.AddSql(Convert.ToString(empresa), "N") + CNPUtils.AddSql(Convert.ToString(revenda), "N") + CNPUtils.AddSql(Convert.ToString(proposta), "N") + CNPUtils.AddSql(Convert.ToString(negociacao), "N")
                    + CNPUtils.AddSql(Convert.ToString(wSequencia), "N") + CNPUtils.AddSql(Convert.ToString(pContaB), "N") + CNPUtils.AddSql("C", "A") + CNPUtils.AddSql(Convert.ToString(pValorB), "F") + ")");
            }

            // The update path changes only the value of the credit line on this account; other
            // lines of the return are kept.
            if (vOperacao == 'A')
            {

                DbContext.Execute(@"UPDATE VEI_RETORNO_CONTA 
                   SET VALOR = :pValorB
                 WHERE EMPRESA = :empresa
                   AND REVENDA = :revenda
                   AND PROPOSTA = :proposta
                   AND NEGOCIACAO = :negociacao
                   AND SEQUENCIA = :vSequencia
                   AND CONTA = :pContaB
                   AND TIPO_LCTO = 'C'", new { empresa, revenda, proposta, pValorB, negociacao, vSequencia = wSequencia, pContaB });
            }
            /*ATUALIZA VALOR RETORNO E CLIENTE RETORNO*/
            string query = @"update vei_retorno set vei_retorno.val_retorno = (select sum(CASE WHEN TIPO_LCTO = 'C' THEN valor ELSE valor*-1 end) 
                                                          from vei_retorno_conta 
                                                         where empresa = vei_retorno.empresa 
                                                           and revenda = vei_retorno.revenda 
                                                           and proposta = vei_retorno.proposta
                                                           and negociacao = vei_retorno.negociacao 
                                                           and sequencia = vei_retorno.sequencia)";

            // A null client is written as SQL NULL; otherwise the bound client value replaces the
            // return's customer.
            if (ClienteRetornoBONUS == null)
            {
                query += ",vei_retorno.cliente = NULL";
            }
            else
            {
                query += ",vei_retorno.cliente = :ClienteRetornoBONUS";
            }

            // The recalculation touches only the row with this sequence and return type.
            query += @" where vei_retorno.empresa = :empresa
                     and vei_retorno.revenda = :revenda
                     and vei_retorno.proposta = :proposta
                     and vei_retorno.negociacao = :negociacao
                     and vei_retorno.sequencia = :vSequencia
                     and vei_retorno.tipo_retorno = :vTipoRetorno ";

            DbContext.Execute(query, new { empresa, revenda, proposta, negociacao, vSequencia = wSequencia, vTipoRetorno = wTipoRetorno, ClienteRetornoBONUS });

            return wRetornoCorrigir;

        }

        /// <summary>
        /// Chooses the return's customer and origin, then delegates to the 13-argument
        /// GravaRetornoFin overload. A caller-supplied transaction is never committed or rolled
        /// back here; only a transaction opened by this method is.
        /// </summary>
        void GravaRetornoFin(int Empresa, int Revenda, int Proposta, int Negociacao,
            int? ContaFi, string DescricaoFi, decimal? ValorFi, int Cliente,
            decimal? vComissao = 0, bool TaxaCartao = false, IDbTransaction transaction = null)
        {
            string wTipo = "";
            string vOrigemRetorno = "";
            int? wClienteRetorno;

            IDbTransaction wTransao = transaction;

            if (transaction == null)
            {
                wTransao = DbContext.IniciaTransacao();
            }

            VeiNegociacaoModulo cNegociacao = new VeiNegociacaoModulo();
            // The negotiation is loaded without the transaction, and its key fields are what the
            // overload receives.
            var vNegociacao = cNegociacao.GetVeiNegociacao(Empresa, Revenda, Proposta, Negociacao);
            // For card fees the customer is the one passed in and the origin is "TAXA CARTAO".
            // Otherwise the customer is the financing company, with origin "FI_INTEGRACAO" only
            // when product "FIP" is enabled for the company, and empty when it is not.
            if (TaxaCartao)
            {
                wClienteRetorno = Cliente;
                vOrigemRetorno = "TAXA CARTAO";
            }
            else
            {
                wClienteRetorno = vNegociacao.Financeira;
                if (ChaveMelveLinModulo.ProdutoLiberado(Empresa, "FIP"))
                {
                    vOrigemRetorno = "FI_INTEGRACAO";
                }
            }
            try
            {
                // Convert.ToInt32 turns a null customer into 0. wTipo is always passed as an empty
                // string.
                if (!GravaRetornoFin(
                    vNegociacao.Empresa,
                    vNegociacao.Revenda,
                    vNegociacao.Proposta,
                    vNegociacao.Negociacao,
                    Convert.ToInt32(wClienteRetorno),
                    ContaFi,
                    DescricaoFi,
                    ValorFi,
                    vComissao,
                    DateTime.Now,
                    vOrigemRetorno,
                    wTipo,
                    wTransao))
                {   
                    // A false result is turned into an exception so that the catch below rolls
                    // back a transaction opened here.
                    throw new BeltaroException("Erro na gravação do retorno de financiamento. Vide log de erros.", null, 412);
                }
            }
            catch
            {
                // Rollback happens only for a transaction opened by this method, and the original
                // exception is rethrown in every case.
                if (transaction == null)
                {
                    DbContext.RollbackTransaction(wTransao);
                }
                throw;
            }

            // The commit is reached only after the overload succeeded, and only for a transaction
            // opened here.
            if (transaction == null)
            {
                DbContext.CommitTransaction(wTransao);
            }
        }


    }
}
