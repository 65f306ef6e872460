/*
 * Gathers the data for one printed budget or service-order report for a single company, dealership
 * and contact, running one SQL query per section of the report. The constructor looks up the
 * budget number once. ObterDados then fills the header first, because the additional-information
 * step reads the header's report type and writes a title back into it. Every query binds the
 * Empresa, Revenda and Contato fields as named parameters, and the parts and services queries also
 * take a solicitation number. Solicitation 1 feeds the top-level parts and services lists, while
 * solicitations above 1 split into those with items, each with its own lists, and those with only
 * a text description.
 */
using MelveLin.DTO.Models.Oficina.Relatorios.AutoShop;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Enums;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;

namespace MelveLin.Oficina.Relatorios.AutoShop.Modulo
{
    /// <summary>
    /// An instance is tied to one contact when it is built, and every query method reads the key
    /// fields set in the constructor, so one instance produces one report.
    /// </summary>
    public class AutoShopOrcamentoModulo : BaseModulo
    {
        private int Empresa;
        private int Revenda;
        private long Contato;
        /// <summary>
        /// Filled by BuscaNroOrcamentoContato in the constructor, and copied into the header by
        /// ObterDados only when it is above zero.
        /// </summary>
        private long NroOrcamento;
        /// <summary>
        /// Database engine name read from the shared connection settings, which ObterDadosServicos
        /// compares against "SQLSERVER".
        /// </summary>
        private string BancoDados;
        /// <summary>
        /// Set by ObterDados from the header's computed service type, one of 'I', 'G' or 'E'.
        /// </summary>
        private char TipoServicoOs;

        public AutoShopOrcamentoModulo(int Empresa, int Revenda, long Contato, long NroOrcamento = 0)
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
            this.Contato = Contato;
            // The lookup uses only the three keys assigned just above and not BancoDados, so it
            // can run before BancoDados is read.
            this.NroOrcamento = BuscaNroOrcamentoContato(Empresa, Revenda, Contato);
 
            BancoDados = ConexaoDat.BancoDados;
        }

        /// <summary>
        /// Returns the budget linked to the contact's solicitations. It skips budgets in situation
        /// 8 and solicitations with no budget, because COALESCE turns a missing budget into 0,
        /// which fails the &gt; 0 test. Sorting by NRO_SOLICITACAO descending puts the
        /// highest-numbered solicitation's budget in the first row. For example, solicitations 1
        /// and 2 linked to budgets 500 and 510 yield 510 first.
        /// </summary>
        public long BuscaNroOrcamentoContato(int Empresa, int Revenda, long Contato)
        {
            var sqlNroOrcamento = @"SELECT
                                    OFR.NRO_ORCAMENTO
                                FROM OFI_SOLICITACAO OFS
	                                LEFT OUTER JOIN OFI_ORDEM_SERVICO OOS ON OOS.CONTATO = OFS.CONTATO and OOS.EMPRESA = OFS.EMPRESA and OOS.REVENDA = OFS.REVENDA
                                    LEFT OUTER JOIN OFI_ORCAMENTO OFR ON OFS.NRO_ORCAMENTO = OFR.NRO_ORCAMENTO and OFR.EMPRESA = OFS.EMPRESA and OFR.REVENDA = OFS.REVENDA
                                    LEFT OUTER JOIN OFI_APROVACAO OA ON OA.APROVACAO = OFR.APROVACAO
	                            WHERE 
                                    OFS.EMPRESA = :Empresa
                                    and OFS.REVENDA = :Revenda
                                    and OFS.CONTATO = :Contato
			                        and COALESCE(OFR.SITUACAO,0) <> 8
                                    and COALESCE(OFR.NRO_ORCAMENTO,0) > 0
                                ORDER BY OFS.NRO_SOLICITACAO DESC";

            // The property names of the anonymous object must match the :Empresa, :Revenda and
            // :Contato placeholders, since that is how the values are bound.
            return DbContext.ObterScalar<long>(sqlNroOrcamento, new
            {
                Empresa,
                Revenda,
                Contato
            });
        }

        /// <summary>
        /// Builds the full report model, with each section coming from its own query. The call
        /// order matters only where a step reads or writes the header.
        /// </summary>
        public AutoShopOrcamentoModel ObterDados()
        {
            var model = new AutoShopOrcamentoModel();
            // An empty header stands in when the header query returns no row, which happens
            // whenever any of its inner joins finds no match. This lets the later reads of
            // TipoServicoOs, NroOrcamento and TipoRelatorio proceed without a null header.
            model.Header = ObterDadosHeader() ?? new AutoShopOrcamentoHeaderModel();
            TipoServicoOs = model.Header.TipoServicoOs;
            // The header query computes NroOrcamento as the MAX over all of the contact's budgets.
            // A positive number found in the constructor, taken from the highest-numbered
            // solicitation, replaces that value.
            if (NroOrcamento > 0)
            {
                model.Header.NroOrcamento = NroOrcamento;
            }
            model.Cliente = ObterDadosCliente();
            model.Veiculo = ObterDadosVeiculo();
            // Services and parts here use the default solicitation number 1, while solicitations
            // above 1 are loaded by ObterDadosSolicitacoesPecasServicos.
            model.Servicos = ObterDadosServicos();
            model.Pecas = ObterDadosPecas();
            model.Pagamentos = ObterDadosPagamentos();
            // Must run after the header is assigned, since it reads Header.TipoRelatorio and sets
            // Header.DescricaoTipoRelatorio.
            model.InfAdicional = ObterDadosInformacoesAdicionais(model);
            model.SolicitacoesPecasServicos = ObterDadosSolicitacoesPecasServicos();
            model.Solicitacoes = ObterDadosSolicitacoes();

            // The vehicle query's inner join to OFI_FICHA_SEGUIMENTO gives no row when no record
            // exists for the chassis, so an empty vehicle is put in its place. Cliente gets no
            // such default.
            if (model.Veiculo == null)
            {
                model.Veiculo = new AutoShopOrcamentoVeiculoModel();
            }

            return model;
        }

        private AutoShopOrcamentoHeaderModel ObterDadosHeader()
        {
            // The address, phone and e-mail here come from the dealership's own FAT_CLIENTE
            // record, reached through GR.CLIENTE, not from the customer's record. TipoRelatorio is
            // 1 when the left-joined MAX budget is positive and 2 otherwise, including when the
            // subquery has no matching row, because NULL > 0 is not true. TipoServicoOs is 'I'
            // only when internal is the sole flag, 'G' only when warranty is the sole flag, and
            // 'E' for everything else. For example, internal 'S' plus warranty 'S' gives 'E', and
            // all three flags NULL also give 'E'.
            var sqlHeader = @"select GR.NOME_FANTASIA as Concessionaria,
                                GR.RAZAO_SOCIAL as RazaoSocial,
                                GR.ENDERECO as Endereco,
                                GR.COMPLEMENTO,
                                GR.BAIRRO as Bairro,
                                GR.CEP as Cep,
                                GR.CIDADE as Cidade,
                                GR.UF,
                                FC.DDD_TELEFONE as DDDTelefone,
                                FC.TELEFONE as Telefone,
                                FC.E_MAIL_CASA as Email,
                                FC.E_MAIL_TRABALHO as EmailTrabalho,
                                FC.DDD_CELULAR as DddCelular,
                                FC.CELULAR as Celular,
                                GR.CNPJ,
                                GR.INSC_ESTADUAL as InscricaoEstadual,
                                GR.INSC_MUNICIPAL as InscricaoMunicipal,
                                GU.USUARIO,
                                GU.NOME as Atendente,
                                OA.CONTATO as Contato,
                                CC.DTA_CONTATO as DataEmissao,
                                GR.LOGOMARCA,
                                OA.SITUACAO,
                                CC.DEPARTAMENTO Departamento,
                                GD.NOME NomeDepartamento,
                                CASE WHEN OO.NRO_ORCAMENTO > 0 THEN 1 ELSE 2 END as TipoRelatorio,
                                OO.NRO_ORCAMENTO NroOrcamento,
                                CASE 
                                  WHEN OA.SERVICO_INTERNO = 'S' AND COALESCE(OA.SERVICO_EXTERNO, 'N') = 'N' AND COALESCE(OA.SERVICO_GARANTIA, 'N') = 'N' THEN 
                                    'I' 
                                  WHEN COALESCE(OA.SERVICO_INTERNO, 'N') = 'N' AND COALESCE(OA.SERVICO_EXTERNO, 'N') = 'N' AND OA.SERVICO_GARANTIA = 'S' THEN 
                                    'G'
                                  ELSE 
                                    'E'
                                END TipoServicoOs
	                       from OFI_ATENDIMENTO OA
	                      inner join CAC_CONTATO CC on (CC.EMPRESA = OA.EMPRESA and CC.REVENDA = OA.REVENDA and CC.CONTATO = OA.CONTATO)
	                      inner join GER_DEPARTAMENTO GD on (CC.EMPRESA = GD.EMPRESA AND CC.REVENDA = GD.REVENDA AND GD.DEPARTAMENTO = CC.DEPARTAMENTO)
	                      inner join GER_USUARIO GU on (GU.USUARIO = CC.USUARIO_ENCAMINHADO)
	                      inner join GER_REVENDA GR on (GR.EMPRESA = OA.EMPRESA and GR.REVENDA = OA.REVENDA)
	                      inner join FAT_CLIENTE FC on (FC.CLIENTE = GR.CLIENTE)
	                       left join (SELECT
					                        OFR.EMPRESA,
					                        OFR.REVENDA,
					                        OFR.CONTATO,
					                        MAX(OFR.NRO_ORCAMENTO) NRO_ORCAMENTO
				                        FROM OFI_SOLICITACAO OFS
					                        LEFT OUTER JOIN OFI_ORDEM_SERVICO OOS ON OOS.CONTATO = OFS.CONTATO and OOS.EMPRESA = OFS.EMPRESA and OOS.REVENDA = OFS.REVENDA
					                        LEFT OUTER JOIN OFI_ORCAMENTO OFR ON OFS.NRO_ORCAMENTO = OFR.NRO_ORCAMENTO and OFR.EMPRESA = OFS.EMPRESA and OFR.REVENDA = OFS.REVENDA
					                        LEFT OUTER JOIN OFI_APROVACAO OA ON OA.APROVACAO = OFR.APROVACAO
				                        WHERE 
					                        OFS.EMPRESA = :Empresa
					                        and OFS.REVENDA = :Revenda
					                        and OFS.CONTATO = :Contato
					                        and COALESCE(OFR.SITUACAO,0) <> 8
                                        GROUP BY OFR.EMPRESA, OFR.REVENDA, OFR.CONTATO) OO on (OO.EMPRESA = OA.EMPRESA and OO.REVENDA = OA.REVENDA and OO.CONTATO = OA.CONTATO)
	                      where OA.EMPRESA = :Empresa
	                        and OA.REVENDA = :Revenda
	                        and OA.CONTATO = :Contato ";

            return DbContext.Obter<AutoShopOrcamentoHeaderModel>(sqlHeader, new
            {
                Empresa,
                Revenda,
                Contato
            });
        }

        /// <summary>
        /// Customer data is reached through CC.CLIENTE, unlike the header, which uses the
        /// dealership's client.
        /// </summary>
        private AutoShopOrcamentoClienteModel ObterDadosCliente()
        {
            // Both person tables are left-joined, so the one that does not match stays NULL. RgIe
            // takes INSCRICAO_ESTADUAL only when FISJUR is 'J', and IDENTIDADE for any other
            // value, including NULL.
            var sqlCliente = @"select FC.NOME as Nome,
                                FC.DDD_TELEFONE as DddTelefone,
                                FC.TELEFONE as Telefone,
                                FC.E_MAIL_CASA as EmailCasa,
                                FC.LOGRADOURO_ENTREGA as Endereco,
                                FC.DDD_FAX as DddFax,
                                FC.FAX as Fax,
                                FC.FISJUR,
                                FPJ.CGC as Cnpj,
                                FPF.CPF,
                                FC.BAIRRO_ENTREGA as Bairro,
                                FC.COMPLEMENTO_ENTREGA as Complemento,
                                FC.DDD_CELULAR as DddCelular,
                                FC.CELULAR as Celular,
                                case when FC.FISJUR = 'J'
                                   then FPJ.INSCRICAO_ESTADUAL
                                   else FPF.IDENTIDADE
                                end RgIe,
                                FC.MUNICIPIO_ENTREGA as Cidade,
                                FC.UF_ENTREGA as Uf,
                                FC.CEP_ENTREGA as Cep,
                                FC.CLIENTE as Cliente
                           from OFI_ATENDIMENTO OA
                          inner join CAC_CONTATO CC on (CC.EMPRESA = OA.EMPRESA and CC.REVENDA = OA.REVENDA and CC.CONTATO = OA.CONTATO)
                          inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
		                   left join FAT_PESSOA_FISICA FPF on (FC.CLIENTE = FPF.CLIENTE)
                           left join FAT_PESSOA_JURIDICA FPJ on (FC.CLIENTE = FPJ.CLIENTE)
	                      where OA.EMPRESA = :Empresa
	                        and OA.REVENDA = :Revenda
	                        and OA.CONTATO = :Contato ";

            return DbContext.Obter<AutoShopOrcamentoClienteModel>(sqlCliente, new
            {
                Empresa,
                Revenda,
                Contato
            });
        }

        private AutoShopOrcamentoVeiculoModel ObterDadosVeiculo()
        {
            // Each year falls back from the OFI_FICHA_SEGUIMENTO record to the service record and
            // then to the vehicle model. For example, a NULL ANO_FABRICACAO in the record with
            // 2020 in OFI_ATENDIMENTO gives 2020. The model, family, color and fuel joins are left
            // joins, so their columns can be NULL while the row still returns.
            var sqlVeiculo = @"select OFS.VERSAO as Versao,
                                coalesce(OFS.ANO_FABRICACAO, coalesce(OA.ANO_FABRICACAO, VM.BUILD_YEAR)) as AnoFabricacao,
                                coalesce(OFS.ANO_MODELO, coalesce(OA.ANO_MODELO, VM.MODEL_YEAR)) as AnoModelo,
                                OA.KILOMETRAGEM as Km,
                                VCO.DES_COMBUSTIVEL as Combustivel,
                                OA.CHASSI as Chassi,
                                VM.MODELO as Modelo,
                                VM.DES_MODELO as DesModelo,
                                VM.DES_MOTOR DescricaoMotor,
                                VF.MARCA as Marca,
                                OA.PLACA as Placa,
                                VC.DES_COR as Cor
                           from OFI_ATENDIMENTO OA
                          inner join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = OA.CHASSI)
                           left join VEI_MODELO VM on (VM.EMPRESA = OA.EMPRESA and VM.MODELO = OFS.MODELO)
                           left join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA and VF.FAMILIA = VM.FAMILIA)
                           left join VEI_COR VC on (VC.EMPRESA = OA.EMPRESA and VC.COR = OFS.COR)
                           left join VEI_COMBUSTIVEL VCO on (VCO.COMBUSTIVEL = OFS.COMBUSTIVEL)
	                      where OA.EMPRESA = :Empresa
	                        and OA.REVENDA = :Revenda
	                        and OA.CONTATO = :Contato ";

            return DbContext.Obter<AutoShopOrcamentoVeiculoModel>(sqlVeiculo, new
            {
                Empresa,
                Revenda,
                Contato
            });
        }

        /// <summary>
        /// Loads the service lines of one solicitation, combining lines kept in
        /// OFI_SERVICO_SOLICITADO with lines held in OFI_SERVICO_SOLICITADO_EXCL.
        /// </summary>
        private List<AutoShopOrcamentoServicoModel> ObterDadosServicos(int? nroSolicitacao = 1)
        {
            // Lines from the first table are tagged Aprovado 'S' and lines from the _EXCL table
            // 'N'. ValTotal is quantity times unit price minus the discount, with a NULL discount
            // counted as 0. For example, 2 hours at 100 with a discount of 20 gives 180. The inner
            // join to OFI_MAODEOBRA drops any line whose labor code has no matching row.
            var sqlServicos = @"select OSS.NRO_LANCAMENTO as Item,
                                SERV.MAODEOBRA as CodServico,
                                OSS.DESCRICAO as DesServico,
                                OSS.QUANTIDADE as Tempo,
                                OSS.VAL_UNITARIO as ValUnitario,
                                (coalesce(OSS.VAL_DESCONTO,0)) ValDesconto,
                                OSS.QUANTIDADE * OSS.VAL_UNITARIO - (coalesce(OSS.VAL_DESCONTO,0)) ValTotal,
                                'S' as Aprovado
                            from OFI_SERVICO_SOLICITADO OSS
                                inner join OFI_SERVICO SERV on (SERV.EMPRESA = OSS.EMPRESA and SERV.SERVICO = OSS.SERVICO)
                                inner join OFI_MAODEOBRA MO on (MO.EMPRESA = SERV.EMPRESA and MO.MAODEOBRA = SERV.MAODEOBRA)
	                        where OSS.EMPRESA = :Empresa
	                            and OSS.REVENDA = :Revenda
	                            and OSS.CONTATO = :Contato
                                and OSS.NRO_SOLICITACAO = :nroSolicitacao
                            
                         UNION ALL 

                         SELECT OSS.NRO_LANCAMENTO as Item,
                                SERV.MAODEOBRA as CodServico,
                                OSS.DESCRICAO as DesServico,
                                OSS.QUANTIDADE as Tempo,
                                OSS.VAL_UNITARIO as ValUnitario,
                                (coalesce(OSS.VAL_DESCONTO,0)) ValDesconto,
                                OSS.QUANTIDADE * OSS.VAL_UNITARIO - (coalesce(OSS.VAL_DESCONTO,0)) ValTotal,
                                'N' as Aprovado
                         from OFI_SERVICO_SOLICITADO_EXCL OSS
                         inner join OFI_SERVICO SERV on (SERV.EMPRESA = OSS.EMPRESA and SERV.SERVICO = OSS.SERVICO)
                         inner join OFI_MAODEOBRA MO on (MO.EMPRESA = SERV.EMPRESA and MO.MAODEOBRA = SERV.MAODEOBRA)
                         where OSS.EMPRESA = :Empresa
                           and OSS.REVENDA = :Revenda
                           and OSS.CONTATO = :Contato
                           and OSS.NRO_SOLICITACAO = :nroSolicitacao";


            if (BancoDados == "SQLSERVER")
            {
                sqlServicos = sqlServicos.Replace("||", "+");
            }
            // nroSolicitacao binds by name to :nroSolicitacao. Passing null returns no rows,
            // because NRO_SOLICITACAO = NULL is never true.
            return DbContext.ObterLista<AutoShopOrcamentoServicoModel>(sqlServicos, new
            {
                Empresa,
                Revenda,
                Contato,
                nroSolicitacao
            }, null,true);
        }

        /// <summary>
        /// Loads the parts lines of one solicitation the same way as the services, tagging lines
        /// from OFI_PECA_SOLICITADA 'S' and lines from the _EXCL table 'N'.
        /// </summary>
        private List<AutoShopOrcamentoPecaModel> ObterDadosPecas(int? nroSolicitacao = 1)
        {
            // In a UNION ALL the result column names come from the first branch, so the DescPeca
            // alias in the second branch still lands in DesPeca. Only kept lines fall back to the
            // stock item description when their own description is NULL. ValDesconto is returned
            // as stored, possibly NULL, while ValTotal treats a NULL discount as 0. For example, 3
            // units at 50 with no discount give 150. Lines with zero or negative quantity are
            // dropped from both branches.
            var sqlPecas = @"Select OPS.NRO_LANCAMENTO as Item,
                                PIE.ITEM_ESTOQUE_PUB as CodPeca,
                                coalesce( OPS.DESCRICAO, PIE.DES_ITEM_ESTOQUE ) as DesPeca,
                                OPS.QUANTIDADE as Quantidade,
                                OPS.VAL_UNITARIO as ValUnitario,
			                    OPS.VAL_DESCONTO as ValDesconto,
                                OPS.QUANTIDADE * OPS.VAL_UNITARIO - (coalesce(OPS.VAL_DESCONTO,0)) ValTotal,
                                'S' as Aprovado
                         from OFI_PECA_SOLICITADA OPS
                         inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPS.EMPRESA and PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
	                     where OPS.EMPRESA = :Empresa
	                       and OPS.REVENDA = :Revenda
	                       and OPS.CONTATO = :Contato 
		                   and ops.QUANTIDADE > 0
                           and OPS.NRO_SOLICITACAO = :nroSolicitacao
                          
                         UNION ALL

                         SELECT OX.NRO_LANCAMENTO  AS Item,
                        	    PIE.ITEM_ESTOQUE_PUB as CodPeca,
                        	    PIE.DES_ITEM_ESTOQUE DescPeca,
                                OX.QUANTIDADE as Quantidade,
                                OX.VAL_UNITARIO as ValUnitario,
                        	    OX.VAL_DESCONTO as ValDesconto,
                                OX.QUANTIDADE * OX.VAL_UNITARIO - (coalesce(OX.VAL_DESCONTO,0)) ValTotal,
                                'N' as Aprovado
                         FROM OFI_PECA_SOLICITADA_EXCL OX
                         inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OX.EMPRESA and PIE.ITEM_ESTOQUE =     OX.ITEM_ESTOQUE)
                         WHERE OX.EMPRESA = :Empresa 
                           AND OX.REVENDA = :Revenda 
                           AND OX.CONTATO = :Contato
                           AND OX.QUANTIDADE > 0
                           AND OX.NRO_SOLICITACAO = :nroSolicitacao";

            return DbContext.ObterLista<AutoShopOrcamentoPecaModel>(sqlPecas, new
            {
                Empresa,
                Revenda,
                Contato,
                nroSolicitacao
            }, null,true);
        }

        private List<AutoShopOrcamentoPagamentoModel> ObterDadosPagamentos()
        {
            // Payments are filtered by contact only, not by solicitation, and are listed in ORDEM
            // sequence.
            var sqlPagamentos = @"Select OFP.ORDEM as Ordem,
                                FCP.DES_CONDICAO as Condicao,
                                OFP.VALOR as Valor
                           from OFI_FORMA_PAGAMENTO OFP
                          inner join FAT_CONDICAO_PAGAMENTO FCP on (FCP.EMPRESA = OFP.EMPRESA and FCP.CONDICAO = OFP.CONDICAO)
                          where OFP.EMPRESA = :Empresa
                            and OFP.REVENDA = :Revenda
                            and OFP.CONTATO = :Contato
                          order by OFP.ORDEM  ";
            return DbContext.ObterLista<AutoShopOrcamentoPagamentoModel>(sqlPagamentos, new
            {
                Empresa,
                Revenda,
                Contato
            });
        }

        private AutoShopOrcamentoInfAdicionalModel ObterDadosInformacoesAdicionais(AutoShopOrcamentoModel model)
        {
            // The footer column is one of two fixed literals: OBS_ATENDIMENTO for the Os report
            // type, and OBS_ORCAMENTO otherwise. Either way it is aliased to TextoRodapeOs.
            var campoFormatado = model.Header.TipoRelatorio == TipoRelatorioEnum.Os ? "OBS_ATENDIMENTO" : "OBS_ORCAMENTO";

            var sqlInfAdicional = $@"Select {campoFormatado} TextoRodapeOs, AUTOSHOP_TITULO_DOC DescricaoTipoRelatorio 
                           from OFI_PARAMETRO
                          where EMPRESA = :Empresa
                            and REVENDA = :Revenda";

            var data = DbContext.Obter<AutoShopOrcamentoInfAdicionalModel>(sqlInfAdicional, new
            {
                Empresa,
                Revenda
            });

            // For Os reports the header title comes from AUTOSHOP_TITULO_DOC, and data is read
            // without a null check, so the OFI_PARAMETRO row for the company and dealership must
            // exist. Other report types take the description of TipoRelatorioEnum.Orcamento.
            if (model.Header.TipoRelatorio == TipoRelatorioEnum.Os)
            {
                model.Header.DescricaoTipoRelatorio = data.DescricaoTipoRelatorio;
            }
            else
            {
                model.Header.DescricaoTipoRelatorio = TipoRelatorioEnum.Orcamento.ObterDescricao();
            }

            return data;
        }

        private List<AutoShopOrcamentoSolicitacaoModel> ObterDadosSolicitacoes()
        {
            // Returns the descriptions of solicitations above 1 that have neither parts nor
            // services, as the NOT wraps both EXISTS checks. SOL.SITUACAO <> 8 also drops rows
            // with NULL SITUACAO, since the comparison is not true for NULL. The EXISTS checks
            // look only at the non-_EXCL tables, so a solicitation whose items all sit in _EXCL
            // tables is listed here as text only.
            var sqlSolicitacoes = @"SELECT SOL.DES_SOLICITACAO AS DesSolicitacao 
                        FROM OFI_SOLICITACAO SOL 
                        WHERE SOL.EMPRESA = :Empresa 
                        AND SOL.REVENDA = :Revenda 
                        AND SOL.CONTATO = :Contato
                        AND SOL.SITUACAO <> 8
                        AND SOL.NRO_SOLICITACAO > 1
                        AND NOT (
                                EXISTS (
                                  SELECT 
                                    1 
                                  FROM 
                                    OFI_PECA_SOLICITADA OPS 
                                  WHERE 
                                    SOL.EMPRESA = OPS.EMPRESA 
                                    AND SOL.REVENDA = OPS.REVENDA 
                                    AND SOL.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO 
                                    AND SOL.CONTATO = OPS.CONTATO
                                ) 
                                OR EXISTS (
                                  SELECT 
                                    1 
                                  FROM 
                                    OFI_SERVICO_SOLICITADO OSS 
                                  WHERE 
                                    SOL.EMPRESA = OSS.EMPRESA 
                                    AND SOL.REVENDA = OSS.REVENDA 
                                    AND SOL.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO 
                                    AND SOL.CONTATO = OSS.CONTATO
                                )
                              )";

            return DbContext.ObterLista<AutoShopOrcamentoSolicitacaoModel>(sqlSolicitacoes, new
            {
                Empresa,
                Revenda,
                Contato
            });
        }

        private List<AutoShopOrcamentoSolicitacaoPecasServicosModel> ObterDadosSolicitacoesPecasServicos()
        {
            // Applies the same filters as ObterDadosSolicitacoes but keeps the solicitations that
            // have at least one part or service. Together the two queries split the solicitations
            // above 1 between them.
            var sqlSolicitacoes = @"SELECT 
                          SOL.EMPRESA Empresa, 
                          SOL.REVENDA Revenda, 
                          SOL.CONTATO Contato, 
                          SOL.NRO_SOLICITACAO NroSolicitacao, 
                          SOL.DES_SOLICITACAO DesSolicitacao
                        FROM 
                          OFI_SOLICITACAO SOL 
                        WHERE 
                          SOL.EMPRESA = :Empresa
                          AND SOL.REVENDA = :Revenda 
                          AND SOL.CONTATO = :Contato
                          AND SOL.SITUACAO <> 8 
                          AND SOL.NRO_SOLICITACAO > 1 
                          AND (
                            EXISTS (
                              SELECT 
                                1 
                              FROM 
                                OFI_PECA_SOLICITADA OPS 
                              WHERE 
                                SOL.EMPRESA = OPS.EMPRESA 
                                AND SOL.REVENDA = OPS.REVENDA 
                                AND SOL.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO 
                                AND SOL.CONTATO = OPS.CONTATO
                            ) 
                            OR EXISTS (
                              SELECT 
                                1 
                              FROM 
                                OFI_SERVICO_SOLICITADO OSS 
                              WHERE 
                                SOL.EMPRESA = OSS.EMPRESA 
                                AND SOL.REVENDA = OSS.REVENDA 
                                AND SOL.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO 
                                AND SOL.CONTATO = OSS.CONTATO
                            )
                          )";

            var objSolicitacoes = DbContext.ObterLista<AutoShopOrcamentoSolicitacaoPecasServicosModel>(sqlSolicitacoes, new
            {
                Empresa,
                Revenda,
                Contato
            });

            // Each solicitation costs two more queries, one for parts and one for services. The
            // EXISTS test ignores quantity, so a solicitation can end up with an empty parts list
            // after the QUANTIDADE > 0 filter.
            foreach (var objSolicitacao in objSolicitacoes)
            {
                objSolicitacao.PecasSolicitacao = ObterDadosPecas(objSolicitacao.NroSolicitacao);
                objSolicitacao.ServicosSolicitacao = ObterDadosServicos(objSolicitacao.NroSolicitacao);
            }

            return objSolicitacoes;
        }
    }
}
