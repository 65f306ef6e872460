/*
 * Gathers the data for a printed workshop service order (OS), identified by company, dealership
 * and OS number, by running one SQL query per section and filling an AutoShopOrdemServicoModel.
 * ObterDados is the single public entry point and calls each private query in turn. It then uses
 * the contact returned by the header query to load the attendance observations and, when those
 * carry a standard-term id, the standard term itself. Items of request 1 go straight into the
 * model's service and part lists. Requests above 1 are split into those with no parts or services,
 * kept as descriptions only, and those with them, which re-run the part and service queries once
 * per request.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Relatorios.AutoShop;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Relatorios.AutoShop.Modulo
{
    /// <summary>
    /// Holds the three keys of one service order plus the database kind read at construction. No
    /// member changes the keys afterwards, so an instance serves a single order.
    /// </summary>
    public class AutoShopOrdemServicoModulo : BaseModulo
    {
        /// <summary>
        /// Company key. With Revenda it scopes every query, and it is also passed to the
        /// standard-term lookup.
        /// </summary>
        private int Empresa;
        private int Revenda;
        /// <summary>
        /// Service order number. It is matched against NRO_OS on the order, service and part
        /// tables, and reaches requested or excluded items through the order's contact.
        /// </summary>
        private long NroOs;
        /// <summary>
        /// Database kind taken from the base class connection. ObterDadosServicos compares it with
        /// "SQLSERVER" to decide whether to rewrite "||" as "+".
        /// </summary>
        private string BancoDados;

        /// <summary>
        /// Stores the keys that every query filters on; none of the queries runs here.
        /// </summary>
        public AutoShopOrdemServicoModulo(int Empresa, int Revenda, long NroOs)
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
            this.NroOs = NroOs;
            // Captured once at construction. Only ObterDadosServicos reads this field;
            // ObterDadosPecas asks DbContext for the database kind instead.
            this.BancoDados = this.ConexaoDat.BancoDados;
        }

        /// <summary>
        /// Runs the section queries one after another and returns the filled model. Each section is
        /// an independent query, except the observations, which need the header to be loaded first.
        /// </summary>
        public AutoShopOrdemServicoModel ObterDados()
        {
            AutoShopOrdemServicoModel autoshopOrdemServicoModel = new AutoShopOrdemServicoModel();
            autoshopOrdemServicoModel.Header = ObterDadosHeader();
            autoshopOrdemServicoModel.Cliente = ObterDadosCliente();
            autoshopOrdemServicoModel.Veiculo = ObterDadosVeiculo();
            // Servicos and Pecas use the default request number 1, so these lists hold the OS's
            // own items, with Item taken from NRO_LANCAMENTO.
            autoshopOrdemServicoModel.Servicos = ObterDadosServicos();
            autoshopOrdemServicoModel.Pecas = ObterDadosPecas();
            autoshopOrdemServicoModel.Pagamentos = ObterDadosPagamentos();
            autoshopOrdemServicoModel.InfAdicional = ObterDadosInformacoesAdicionais();
            // The OS category and, on the next line, the mechanic both come back as simple
            // code/description pairs.
            autoshopOrdemServicoModel.DadosCategoriaOS = ObterDadosOS();
            autoshopOrdemServicoModel.DadosMecanico = ObterMecanico();

            // Requests numbered above 1 are split in two. ObterSolicitacoes keeps those with no
            // part or service on this OS, and ObterSolicitacoesPecasServicos keeps those with at
            // least one, so a request never appears in both lists.
            autoshopOrdemServicoModel.Solicitacoes = ObterSolicitacoes();
            autoshopOrdemServicoModel.SolicitacoesPecasServicos = ObterSolicitacoesPecasServicos();

            // Must run after the header call, because the attendance observations are keyed by the
            // OS contact that only the header query returns.
            autoshopOrdemServicoModel.Observacoes = ObterObservacaoTermoPadrao(autoshopOrdemServicoModel.Header.Contato);

            // The standard term is loaded only when an observation row exists and it names a term
            // id; otherwise TermoPadrao is left unset on the model.
            if (autoshopOrdemServicoModel.Observacoes != null)
            {
                if (autoshopOrdemServicoModel.Observacoes.TermoPadraoId.HasValue)
                {
                    autoshopOrdemServicoModel.TermoPadrao = new GerTermoPadraoModulo().RetornaRegistroTermoPadraoAutoshop(Empresa, Revenda, autoshopOrdemServicoModel.Observacoes.TermoPadraoId.Value, null);
                }
            }

            return autoshopOrdemServicoModel;
        }

        /// <summary>
        /// Busca informações do mecânico
        /// </summary>
        /// <returns>model</returns>
        private AutoShopValorDescModel ObterMecanico()
        {
            // Joins the OS service lines to the mechanic table on company, dealership and mechanic
            // code. It returns the mechanic code as Codigo and the name as Descricao, and Obter
            // maps the result into one code/description pair.
            string sql = $@"SELECT 
                        OFI.MECANICO Codigo,
                        OFI1.NOME Descricao
                        from OFI_SERVICO_OS OFI, OFI_MECANICO OFI1
                        WHERE 
                            OFI.EMPRESA = {Empresa}
	                        and OFI.REVENDA = {Revenda}
	                        and OFI.EMPRESA = OFI1.EMPRESA
	                        AND OFI.REVENDA = OFI1.REVENDA
	                        and OFI.NRO_OS = {NroOs} 
	                        and OFI1.MECANICO = OFI.MECANICO ";

            return this.DbContext.Obter<AutoShopValorDescModel>(sql);
        }

        /// <summary>
        /// Busca informações da categoria da Os
        /// </summary>
        /// <returns>model</returns>
        private AutoShopValorDescModel ObterDadosOS()
        {
            // Takes the category code from the order and its description from the category table
            // of the same company and dealership, matched on CATEGORIA_OS.
            string sql = $@"select
	                        OFI.DES_CATEGORIA Descricao, OFI1.CATEGORIA_OS Codigo
                        from
	                        OFI_CATEGORIA_OS OFI,
	                        OFI_ORDEM_SERVICO OFI1
                        where
	                        OFI.EMPRESA = {Empresa}
	                        and OFI.REVENDA = {Revenda}
	                        and OFI.EMPRESA = OFI1.EMPRESA
	                        AND OFI.REVENDA = OFI1.REVENDA
	                        and OFI1.NRO_OS = {NroOs} 
	                        and OFI1.CATEGORIA_OS = OFI.CATEGORIA_OS";

            return this.DbContext.Obter<AutoShopValorDescModel>(sql);
        }

        /// <summary>
        /// Busca informações do cabeçalho
        /// </summary>
        /// <returns>model</returns>
        private AutoShopOrdemServicoHeaderModel ObterDadosHeader()
        {
            // Builds the header from the order, the contact that owns it, the user the contact was
            // forwarded to, the dealership with its client record, and the attendance of the same
            // contact. Every join is inner, so a row comes back only when all of these records
            // exist. The phone and e-mail columns here belong to the dealership's own FAT_CLIENTE
            // record, reached through GR.CLIENTE, not to the OS customer. Contato feeds the later
            // observations lookup.
            string sql = $@"select GR.NOME_FANTASIA as Concessionaria,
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
                                OOS.NRO_OS as NroOs,
                                OOS.DTA_EMISSAO as DataEmissao,
                                OOS.OBSERVACAO as Observacao,
                                GR.LOGOMARCA,
                                OOS.CONTATO as Contato,
                                CASE 
                                  WHEN OA.SERVICO_INTERNO = 'S' AND COALESCE(OA.SERVICO_EXTERNO, 'N') = 'N' AND COALESCE(OA.SERVICO_GARANTIA, 'N') = 'N' THEN 
                                    'I' 
                                  WHEN COALESCE(OA.SERVICO_INTERNO, 'N') = 'N' AND COALESCE(OA.SERVICO_EXTERNO, 'N') = 'N' AND OA.SERVICO_GARANTIA = 'S' THEN 
                                    'G'
                                  ELSE 
                                    'E'
                                END as TipoServicoOs
	                       from OFI_ORDEM_SERVICO OOS
	                      inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA and CC.REVENDA = OOS.REVENDA and CC.CONTATO = OOS.CONTATO)
	                      inner join GER_USUARIO GU on (GU.USUARIO = CC.USUARIO_ENCAMINHADO)
	                      inner join GER_REVENDA GR on (GR.EMPRESA = OOS.EMPRESA and GR.REVENDA = OOS.REVENDA)
	                      inner join FAT_CLIENTE FC on (FC.CLIENTE = GR.CLIENTE)
                          inner join OFI_ATENDIMENTO OA on (OOS.EMPRESA = OA.EMPRESA and OOS.REVENDA = OA.REVENDA and OOS.CONTATO = OA.CONTATO)
	                      where OOS.EMPRESA = {Empresa}
	                        and OOS.REVENDA = {Revenda}
	                        and OOS.NRO_OS = {NroOs} ";
            // TipoServicoOs is 'I' only when internal is 'S' and external and warranty are 'N' or
            // null. It is 'G' only when warranty is 'S' and the other two are 'N' or null. Every
            // other case gives 'E': for example, internal 'S' with warranty 'S' gives 'E', and all
            // three null also give 'E'.
            return this.DbContext.Obter<AutoShopOrdemServicoHeaderModel>(sql);
        }

        /// <summary>
        /// Busca informações do cliente
        /// </summary>
        /// <returns>model</returns>
        private AutoShopOrdemServicoClienteModel ObterDadosCliente()
        {
            // Reaches the customer through the contact of the OS. The physical-person and
            // legal-person tables are left-joined, so a customer missing from either still returns
            // a row, with that table's columns null. Address fields come from the delivery
            // columns. RgIe holds the state registration when FISJUR is 'J' and the identity
            // document otherwise, including when FISJUR is null.
            string sql = $@"select FC.NOME as Nome,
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
                           from OFI_ORDEM_SERVICO OOS
                          inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA and CC.REVENDA = OOS.REVENDA and CC.CONTATO = OOS.CONTATO)
                          inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
		                   left join FAT_PESSOA_FISICA FPF on (FC.CLIENTE = FPF.CLIENTE)
                           left join FAT_PESSOA_JURIDICA FPJ on (FC.CLIENTE = FPJ.CLIENTE)
	                      where OOS.EMPRESA = {Empresa}
	                        and OOS.REVENDA = {Revenda}
	                        and OOS.NRO_OS = {NroOs} ";
            return this.DbContext.Obter<AutoShopOrdemServicoClienteModel>(sql);
        }

        /// <summary>
        /// Busca informações do veículo
        /// </summary>
        /// <returns>model</returns>
        private AutoShopOrdemServicoVeiculoModel ObterDadosVeiculo()
        {
            // Finds the vehicle by the chassis on the attendance of the OS contact. The
            // OFI_FICHA_SEGUIMENTO record is inner-joined, so no row comes back without it, while
            // model, family, colour and fuel are optional. Each year takes the first non-null
            // value from OFS, then the attendance, then the model. For example, a null OFS year
            // falls back to the attendance year, and if that is also null, to the model's
            // BUILD_YEAR or MODEL_YEAR. Mileage, plate and salesperson come from the attendance.
            string sql = $@"select OFS.VERSAO as Versao,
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
                                VC.DES_COR as Cor,
                                OA.VENDEDOR as Vendedor
                           from OFI_ORDEM_SERVICO OOS
                          inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = OOS.EMPRESA and OA.REVENDA = OOS.REVENDA and OA.CONTATO = OOS.CONTATO)
                          inner join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = OA.CHASSI)
                           left join VEI_MODELO VM on (VM.EMPRESA = OA.EMPRESA and VM.MODELO = OFS.MODELO)
                           left join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA and VF.FAMILIA = VM.FAMILIA)
                           left join VEI_COR VC on (VC.EMPRESA = OOS.EMPRESA and VC.COR = OFS.COR)
                           left join VEI_COMBUSTIVEL VCO on (VCO.COMBUSTIVEL = OFS.COMBUSTIVEL)
	                      where OOS.EMPRESA = {Empresa}
	                        and OOS.REVENDA = {Revenda}
	                        and OOS.NRO_OS = {NroOs} ";
            return this.DbContext.Obter<AutoShopOrdemServicoVeiculoModel>(sql);
        }

        /// <summary>
        /// Busca informações dos serviços
        /// </summary>
        /// <returns>model</returns>
        private List<AutoShopOrdemServicoServicoModel> ObterDadosServicos(int? nroSolicitacao = 1)
        {
            // Combines two branches with UNION ALL, so identical rows are kept. Launched services
            // are marked Aprovado 'S' and take Item from NRO_LANCAMENTO for request 1, or from
            // NRO_LANCAMENTO_SOL for any other value, including null. ValDesconto leaves out the
            // franchise share: with VAL_DESCONTO 30 and VAL_DESCONTO_FRANQUIA 10 it is 20,
            // ValDescontoFranquia is 10, and 2 units at 50 give ValTotal 2 × 50 − 20 = 80.
            // Excluded requested services are marked 'N', are found through the OS contact and
            // carry a franchise discount of 0.
            string sql = $@"select {(nroSolicitacao == 1 ? "SOS.NRO_LANCAMENTO" : "SOS.NRO_LANCAMENTO_SOL")} as Item,
                                SERV.MAODEOBRA as CodServico,
                                SOS.DESCRICAO as DesServico,
                                SOS.QUANTIDADE as Tempo,
                                SOS.VAL_SERVICO as ValUnitario,
                                (coalesce(SOS.VAL_DESCONTO,0) - COALESCE(SOS.VAL_DESCONTO_FRANQUIA, 0)) as ValDesconto,
                                COALESCE(SOS.VAL_DESCONTO_FRANQUIA, 0) as ValDescontoFranquia,
                                SOS.QUANTIDADE * SOS.VAL_SERVICO - (coalesce(SOS.VAL_DESCONTO,0) - COALESCE(SOS.VAL_DESCONTO_FRANQUIA, 0)) ValTotal,
                                'S' as Aprovado
                           from OFI_SERVICO_OS SOS
                          inner join OFI_SERVICO SERV on (SERV.EMPRESA = SOS.EMPRESA and SERV.SERVICO = SOS.SERVICO)
                          inner join OFI_MAODEOBRA MO on (MO.EMPRESA = SERV.EMPRESA and MO.MAODEOBRA = SERV.MAODEOBRA)
                       where SOS.EMPRESA = :Empresa
                         and SOS.REVENDA = :Revenda
                         and SOS.NRO_OS = :NroOs 
                            and SOS.NRO_SOLICITACAO = :nroSolicitacao
                    UNION ALL
                         SELECT OSS.NRO_LANCAMENTO as Item,
                                SERV.MAODEOBRA as CodServico,
                                OSS.DESCRICAO as DesServico,
                                OSS.QUANTIDADE as Tempo,
                                OSS.VAL_UNITARIO as ValUnitario,
                                (coalesce(OSS.VAL_DESCONTO,0)) ValDesconto,
                                0 ValDescontoFranquia,
                                OSS.QUANTIDADE * OSS.VAL_UNITARIO - (coalesce(OSS.VAL_DESCONTO,0)) ValTotal,
                                'N' as Aprovado
                         from OFI_SERVICO_SOLICITADO_EXCL OSS
                         inner join OFI_SERVICO SERV on (SERV.EMPRESA = OSS.EMPRESA and SERV.SERVICO = OSS.SERVICO)
                         inner join OFI_MAODEOBRA MO on (MO.EMPRESA = SERV.EMPRESA and MO.MAODEOBRA = SERV.MAODEOBRA)
                         inner join OFI_ORDEM_SERVICO OSO on (OSO.EMPRESA = OSS.EMPRESA and OSO.REVENDA = OSS.REVENDA and OSO.CONTATO = OSS.CONTATO)
                         where OSS.EMPRESA = :Empresa
                           and OSS.REVENDA = :Revenda
                           and OSO.NRO_OS = :NroOs
                           and OSS.NRO_SOLICITACAO = :nroSolicitacao ";

            // On SQL Server every "||" in the text is replaced with "+", T-SQL's string
            // concatenation operator.
            if (BancoDados == "SQLSERVER")
            {
                sql = sql.Replace("||", "+");
            }
            // Unlike the header-style queries, the keys are bound as named parameters. The
            // anonymous object's member names match the :Empresa, :Revenda, :NroOs and
            // :nroSolicitacao markers.
            return DbContext.ObterLista<AutoShopOrdemServicoServicoModel>(sql,
                new { Empresa = Empresa, Revenda = Revenda, NroOs = NroOs, nroSolicitacao = nroSolicitacao }, formatarPropsFromSnakeToCamelCase: true);
        }

        /// <summary>
        /// Busca informações da peça
        /// </summary>
        /// <returns>model</returns>
        private List<AutoShopOrdemServicoPecaModel> ObterDadosPecas(int? nroSolicitacao = 1)
        {
            // Combines three branches: launched OS parts and requested parts in situation 4, both
            // marked 'S', and excluded requested parts marked 'N'. The first two are joined with
            // UNION, which drops duplicate rows between them, and the third is appended with UNION
            // ALL. Launched parts use the quantity net of returns: 5 issued and 2 returned give
            // Quantidade 3, and ValTotal is 3 × unit price minus the non-franchise discount. Lines
            // with a net quantity of zero or less are skipped. So are lines with a PEC_ROMANEIO
            // entry of DIRECAO 'D' whose QUANTIDADE equals the line's.
            string sql = $@"Select  
                         {(nroSolicitacao == 1 ? "OPO.NRO_LANCAMENTO" : "OPO.NRO_LANCAMENTO_SOL")} as Item,
                         PIE.ITEM_ESTOQUE_PUB as CodPeca,
                         coalesce( OPO.DESCRICAO, PIE.DES_ITEM_ESTOQUE ) as DesPeca,
                            (PIR.LOCACAO_ZONA || '.' || CAST(PIR.LOCACAO_RUA AS VARCHAR(2)) || '.' ||  CAST(PIR.LOCACAO_ESTANTE AS VARCHAR(3)) || '.' || PIR.LOCACAO_PRATELEIRA || '.' || CAST(PIR.LOCACAO_NUMERO AS VARCHAR(3))) Localizacao,
                         PIE.UNIDADE_MEDIDA as UnidadeMedida,
                         OPO.QUANTIDADE - coalesce(OPO.QTD_DEVOLVIDA, 0) as Quantidade,
                         OPO.VAL_UNITARIO as ValUnitario,
                            (coalesce(OPO.VAL_DESCONTO,0) - COALESCE(OPO.VAL_DESCONTO_FRANQUIA,0)) ValDesconto,
                            COALESCE(OPO.VAL_DESCONTO_FRANQUIA, 0) as ValDescontoFranquia,
                         (OPO.QUANTIDADE - coalesce(OPO.QTD_DEVOLVIDA, 0)) * OPO.VAL_UNITARIO - (coalesce(OPO.VAL_DESCONTO,0) - COALESCE(OPO.VAL_DESCONTO_FRANQUIA,0)) ValTotal,
                            'S' as Aprovado
                        from OFI_PECA_OS OPO
                         inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPO.EMPRESA and PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
                            INNER JOIN PEC_ITEM_REVENDA PIR ON
                             (PIR.EMPRESA = OPO.EMPRESA
                              AND PIR.REVENDA = OPO.REVENDA
                              AND PIR.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
                        where OPO.EMPRESA = :Empresa
                         and OPO.REVENDA = :Revenda
                         and OPO.NRO_OS = :NroOs
                            AND OPO.NRO_SOLICITACAO = :nroSolicitacao
                         AND NOT EXISTS (SELECT 1 FROM PEC_ROMANEIO PR
                              WHERE PR.NRO_OS = OPO.NRO_OS
                               AND PR.EMPRESA = OPO.EMPRESA
                               AND PR.REVENDA = OPO.REVENDA
                               AND PR.NRO_LANCAMENTO = OPO.NRO_LANCAMENTO
                               AND PR.DIRECAO = 'D'
                            AND OPO.QUANTIDADE - PR.QUANTIDADE = 0)
                         AND OPO.QUANTIDADE - coalesce(OPO.QTD_DEVOLVIDA, 0) > 0
                        UNION
                        SELECT OPS.NRO_LANCAMENTO Item,
                            PIE.ITEM_ESTOQUE_PUB as CodPeca,
                            coalesce( OPS.DESCRICAO, PIE.DES_ITEM_ESTOQUE ) as DesPeca,
                               (PIR.LOCACAO_ZONA || '.' || CAST(PIR.LOCACAO_RUA AS VARCHAR(2)) || '.' ||  CAST(PIR.LOCACAO_ESTANTE AS VARCHAR(3)) || '.' || PIR.LOCACAO_PRATELEIRA || '.' || CAST(PIR.LOCACAO_NUMERO AS VARCHAR(3))) Localizacao,
                                PIE.UNIDADE_MEDIDA as UnidadeMedida,
                            OPS.QUANTIDADE Quantidade,
                            OPS.VAL_UNITARIO ValUnitario,
                            OPS.VAL_DESCONTO ValDesconto,
                            0 ValDescontoFranquia,
                            (OPS.QUANTIDADE ) * OPS.VAL_UNITARIO - (coalesce(OPS.VAL_DESCONTO,0)) ValTotal,
                               'S' as Aprovado
                        FROM OFI_PECA_SOLICITADA OPS
                        inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPS.EMPRESA and PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                        inner join OFI_ORDEM_SERVICO oos on (OOS.EMPRESA = OPS.EMPRESA and OOS.REVENDA = OPS.REVENDA and OOS.CONTATO = OPS.CONTATO)
                        INNER JOIN PEC_ITEM_REVENDA PIR ON
                         (PIR.EMPRESA = OPS.EMPRESA
                         AND PIR.REVENDA = OPS.REVENDA
                         AND PIR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                        WHERE OPS.EMPRESA = :Empresa
                          AND OPS.REVENDA = :Revenda
                          AND OOs.NRO_OS = :NroOs 
                          AND OPS.NRO_SOLICITACAO = :nroSolicitacao
                          AND OPS.SITUACAO = 4
                         UNION ALL
                         SELECT OX.NRO_LANCAMENTO  AS Item,
                             PIE.ITEM_ESTOQUE_PUB as CodPeca,
                             PIE.DES_ITEM_ESTOQUE DescPeca,
                               (PIR.LOCACAO_ZONA || '.' || CAST(PIR.LOCACAO_RUA AS VARCHAR(2)) || '.' ||  CAST(PIR.LOCACAO_ESTANTE AS VARCHAR(3)) || '.' || PIR.LOCACAO_PRATELEIRA || '.' || CAST(PIR.LOCACAO_NUMERO AS VARCHAR(3))) Localizacao,
                             PIE.UNIDADE_MEDIDA as UnidadeMedida,
                                OX.QUANTIDADE as Quantidade,
                                OX.VAL_UNITARIO as ValUnitario,
                             OX.VAL_DESCONTO as ValDesconto,
                             0 ValDescontoFranquia,
                                OX.QUANTIDADE * OX.VAL_UNITARIO - (coalesce(OX.VAL_DESCONTO,0)) ValTotal,
                                'N' as Aprovado
                         FROM OFI_PECA_SOLICITADA_EXCL OX
                         inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OX.EMPRESA and PIE.ITEM_ESTOQUE = OX.ITEM_ESTOQUE)
                        inner join OFI_ORDEM_SERVICO oos on (OOS.EMPRESA = OX.EMPRESA and OOS.REVENDA = OX.REVENDA and OOS.CONTATO = OX.CONTATO)
                         INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = OX.EMPRESA AND PIR.REVENDA = OX.REVENDA AND PIR.ITEM_ESTOQUE = OX.ITEM_ESTOQUE)                         
                        WHERE OX.EMPRESA = :Empresa 
                           AND OX.REVENDA = :Revenda 
                           AND OOs.NRO_OS = :NroOs 
                           AND OX.QUANTIDADE > 0
                           AND OX.NRO_SOLICITACAO = :nroSolicitacao ";

            // Localizacao joins LOCACAO_ZONA, LOCACAO_RUA, LOCACAO_ESTANTE, LOCACAO_PRATELEIRA and
            // LOCACAO_NUMERO with dots, the numeric ones cast to VARCHAR of 2, 3 and 3 characters.
            // For example, values "A", 3, 12, "B", 7 give "A.3.12.B.7". The "||" used to build it
            // becomes "+" when DbContext reports SQL Server.
            if (DbContext.IsSqlServer())
            {
                sql = sql.Replace("||", "+");
            }
            // Uses the same binding as the services query. nroSolicitacao defaults to 1 for the
            // OS's own parts and carries the request number when ObterSolicitacoesPecasServicos
            // calls this per request.
            return DbContext.ObterLista<AutoShopOrdemServicoPecaModel>(sql,
                new { Empresa = Empresa, Revenda = Revenda, NroOs = NroOs, nroSolicitacao = nroSolicitacao }, formatarPropsFromSnakeToCamelCase: true);
        }

        /// <summary>
        /// Busca informações dos pagamentos
        /// </summary>
        /// <returns>model</returns>
        private List<AutoShopOrdemServicoPagamentoModel> ObterDadosPagamentos()
        {
            // Returns one row per payment entry of the OS contact, with its condition description
            // and amount, sorted by OFP.ORDEM so payments print in a fixed order. Both joins are
            // inner, so an entry whose condition is missing from FAT_CONDICAO_PAGAMENTO is left
            // out.
            string sql = $@"Select OFP.ORDEM as Ordem,
                                FCP.DES_CONDICAO as Condicao,
                                OFP.VALOR as Valor
                           from OFI_ORDEM_SERVICO OOS
                          inner join OFI_FORMA_PAGAMENTO OFP on (OFP.EMPRESA = OOS.EMPRESA and OFP.REVENDA = OOS.REVENDA and OFP.CONTATO = OOS.CONTATO)
                          inner join FAT_CONDICAO_PAGAMENTO FCP on (FCP.EMPRESA = OFP.EMPRESA and FCP.CONDICAO = OFP.CONDICAO)
                          where OOS.EMPRESA = {Empresa}
                            and OOS.REVENDA = {Revenda}
                            and OOS.NRO_OS = {NroOs} 
                          order by OFP.ORDEM ";
            return DbContext.ObterLista<AutoShopOrdemServicoPagamentoModel>(sql, formatarPropsFromSnakeToCamelCase: true);
        }

        /// <summary>
        /// Busca informações adicionais de acordo com os parametros da concessionária
        /// </summary>
        /// <returns>model</returns>
        private AutoShopOrdemServicoInfAdicionalModel ObterDadosInformacoesAdicionais()
        {
            // The footer text comes from the workshop parameters of the company and dealership, so
            // it is the same for every OS of that dealership.
            string sql = $@"Select TEXTO_RODAPE_OS TextoRodapeOs
                           from OFI_PARAMETRO
                          where EMPRESA = {Empresa}
                            and REVENDA = {Revenda} ";
            return DbContext.Obter<AutoShopOrdemServicoInfAdicionalModel>(sql);
        }

        /// <summary>
        /// Lists the descriptions of the contact's requests numbered above 1, outside situation 8,
        /// that have no part and no service line on this OS.
        /// </summary>
        private List<AutoShopOrcamentoSolicitacaoModel> ObterSolicitacoes()
        {
            // The NOT wrapped around the two EXISTS subqueries drops a request as soon as either
            // table has a line with the same company, dealership, request number and contact and
            // this OS number.
            string sql = $@"SELECT os.DES_SOLICITACAO as DesSolicitacao from OFI_ORDEM_SERVICO oos 
                            inner join OFI_SOLICITACAO os
                            on os.CONTATO = oos.CONTATO 
                            and os.EMPRESA = oos.EMPRESA 
                            and os.REVENDA = oos.REVENDA
                            where oos.NRO_OS = {NroOs}
                            and oos.EMPRESA = {Empresa}
                            and oos.REVENDA = {Revenda}
                            and os.SITUACAO <> 8 and os.NRO_SOLICITACAO > 1
                            and NOT (
                                    EXISTS (
                                        SELECT
                                            1
                                        FROM
                                            OFI_PECA_OS opo
                                        WHERE
                                            opo.EMPRESA = os.EMPRESA
                                            AND opo.REVENDA = os.REVENDA
                                            AND opo.NRO_SOLICITACAO = os.NRO_SOLICITACAO
                                            AND opo.CONTATO = os.CONTATO
                                            AND opo.NRO_OS = oos.NRO_OS
                                    ) 
                                    OR EXISTS (
                                        SELECT
                                            1
                                        FROM
                                            OFI_SERVICO_OS oso
                                        WHERE
                                            oso.EMPRESA = os.EMPRESA
                                            AND oso.REVENDA = os.REVENDA
                                            AND oso.NRO_SOLICITACAO = os.NRO_SOLICITACAO
                                            AND oso.CONTATO = os.CONTATO
                                            AND oso.NRO_OS = oos.NRO_OS
                                        )
                                    )";

            return DbContext.ObterLista<AutoShopOrcamentoSolicitacaoModel>(sql, formatarPropsFromSnakeToCamelCase: true);
        }

        /// <summary>
        /// Returns the contact's requests numbered above 1, outside situation 8, that have at least
        /// one part or service line on this OS, each with its own parts and services filled in.
        /// </summary>
        private List<AutoShopOrdemServicoSolicitacaoPecasServicosModel> ObterSolicitacoesPecasServicos()
        {
            // The filter is the positive form of the one in ObterSolicitacoes, so together the two
            // methods cover each such request exactly once. The request number selected here is
            // what the loop below passes to the item queries.
            string sql = $@"SELECT 
                            OOS.EMPRESA EMPRESA, 
                            OOS.REVENDA REVENDA, 
                            OOS.CONTATO CONTATO, 
                            OS.NRO_SOLICITACAO NROSOLICITACAO, 
                            OS.DES_SOLICITACAO DESSOLICITACAO 
                        FROM 
                            OFI_ORDEM_SERVICO OOS 
                            INNER JOIN OFI_SOLICITACAO OS ON OS.CONTATO = OOS.CONTATO 
                            AND OS.EMPRESA = OOS.EMPRESA 
                            AND OS.REVENDA = OOS.REVENDA 
                        WHERE 
                            OOS.NRO_OS = {NroOs} 
                            AND OOS.EMPRESA = {Empresa}
                            AND OOS.REVENDA = {Revenda}
                            AND OS.SITUACAO <> 8 
                            AND OS.NRO_SOLICITACAO > 1 
                            AND (
                            EXISTS (
                                SELECT 
                                1 
                                FROM 
                                OFI_PECA_OS OPO 
                                WHERE 
                                OPO.EMPRESA = OS.EMPRESA 
                                AND OPO.REVENDA = OS.REVENDA 
                                AND OPO.NRO_SOLICITACAO = OS.NRO_SOLICITACAO 
                                AND OPO.CONTATO = OS.CONTATO 
                                AND OPO.NRO_OS = OOS.NRO_OS
                            ) 
                            OR EXISTS (
                                SELECT 
                                1 
                                FROM 
                                OFI_SERVICO_OS OSO 
                                WHERE 
                                OSO.EMPRESA = OS.EMPRESA 
                                AND OSO.REVENDA = OS.REVENDA 
                                AND OSO.NRO_SOLICITACAO = OS.NRO_SOLICITACAO 
                                AND OSO.CONTATO = OS.CONTATO 
                                AND OSO.NRO_OS = OOS.NRO_OS
                            )
                            )";

            List<AutoShopOrdemServicoSolicitacaoPecasServicosModel> models = DbContext.ObterLista<AutoShopOrdemServicoSolicitacaoPecasServicosModel>(sql, formatarPropsFromSnakeToCamelCase: true);

            // Runs one parts query and one services query per request, so an OS with three such
            // requests issues six extra queries. Each request number is above 1, so Item comes
            // from NRO_LANCAMENTO_SOL rather than NRO_LANCAMENTO.
            foreach (AutoShopOrdemServicoSolicitacaoPecasServicosModel model in models)
            {
                model.PecasSolicitacao = ObterDadosPecas(model.NroSolicitacao);
                model.ServicosSolicitacao = ObterDadosServicos(model.NroSolicitacao);
            }

            return models;
        }

        /// <summary>
        /// Reads the attendance observation for this company, dealership and contact, including the
        /// optional standard-term id that ObterDados checks. The contact comes from the header
        /// model.
        /// </summary>
        private OfiAtendimentoObsModel ObterObservacaoTermoPadrao(long contato)
        {
            string sql = @"SELECT 
				            OAO.EMPRESA Empresa,
				            OAO.REVENDA Revenda,
				            OAO.CONTATO Contato,
				            OAO.OBSERVACAO Observacao,
				            OAO.TERMO_PADRAO_ID TermoPadraoId
			            FROM 
                            OFI_ATENDIMENTO_OBS OAO
		                WHERE 
                            OAO.EMPRESA = :Empresa
                            AND OAO.REVENDA = :Revenda 
                            AND OAO.CONTATO = :contato ";

            // The anonymous object's member named contato fills the :contato marker, while Empresa
            // and Revenda come from the fields.
            return this.DbContext.Obter<OfiAtendimentoObsModel>(sql, new { Empresa = this.Empresa, Revenda = this.Revenda, contato });
        }
    }
}
