/*
 * Backs the vehicle proposal screens with lookups and small actions: picker lists for sellers,
 * departments, cancellation reasons, usage types, contact forms, vehicles, models, fuels, pending
 * orders and segments, plus fixed dropdown options, client contact data, standard remarks and the
 * seller tied to a user. Each picker method builds SQL for one table, configures a SelRegistro
 * with column headers and the caller's current selection, runs execute() and returns it. The brand
 * flags are shared state filled only by the (empresa, revenda) constructor through
 * CarregaDadosMarca; the other constructors leave them false and Marca null. Removing an
 * evaluation records a CRM activity, and only for the TOYO brand.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Enums;

using System;
using System.Collections.Generic;

using System.Linq;

using MelveLin.Geral.Modulos;
using System.Linq.Expressions;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using MelveLin.Geral;
using MelveLin.CRM.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Fabrica.Ford.Modulo;
using MelveLin.Seguranca.Modulo;
using AspNetCore.Reporting;
using MelveLin.DTO.Models;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class PropostaGeralModulo : BaseModulo
    {
        /// <summary>
        /// Set in CarregaDadosMarca. It is true only when Marca is exactly "VW" and the VW
        /// parameter for this company and dealer is 'S'; a missing parameter counts as 'N'.
        /// </summary>
        private bool bPvIntDDX { get; set; } = false;
        public string grpDDXSinal { get; set; }
        public string lblPedidoSales { get; set; }
        public string mmoSalesObservacao { get; set; }
        /// <summary>
        /// The three SalesForce flags keep their false default unless the (empresa, revenda)
        /// constructor runs. Each is then taken from the parameter modules for the brand loaded in
        /// Marca.
        /// </summary>
        private bool UtilizaSalesForceChr { get; set; } = false;
        public string EdtPedidoSalesForceChr { get; set; }
        private bool UtilizaSalesForceFord { get; set; } = false;
        private bool UtilizaSalesForce { get; set; } = false;
        private string Marca { get; set; }
        /// <summary>
        /// Marca has to be read first, because the Chr and general SalesForce checks and the DDX
        /// test all take it as input. Moving those calls above the revenda lookup would pass them a
        /// null brand.
        /// </summary>
        private void CarregaDadosMarca(int empresa, int revenda) 
        {
            //FMarca
            Marca = new GerRevendaModulo(empresa, revenda).Marca;

            AprovacaoPropostaModulo aprovacaoPropostaModulo = new AprovacaoPropostaModulo();

            UtilizaSalesForceChr = aprovacaoPropostaModulo.UtilizaSalesForceChr(empresa, revenda, Marca);

            UtilizaSalesForceFord = new ForParametroModulo().UtilizaSalesForceFord(empresa, revenda);

            UtilizaSalesForce = aprovacaoPropostaModulo.UtilizaSalesForce(empresa, revenda, Marca);

            bPvIntDDX = (Marca.Equals("VW")) && (new VwbParametroModulo().RetornaIntegraDDX(empresa, revenda).GetValueOrDefault('N').Equals('S'));
        }

        /// <summary>
        /// Brand and SalesForce state is loaded eagerly here, so this constructor reads the
        /// database before it returns.
        /// </summary>
        public PropostaGeralModulo(int empresa, int revenda)
        {
            CarregaDadosMarca(empresa, revenda);
        }
        /// <summary>
        /// Creates the module without loading brand data: Marca stays null and every flag stays
        /// false.
        /// </summary>
        public PropostaGeralModulo()
        {
        }

        /// <summary>
        /// Takes a context for the base class. Brand data is not loaded here either, so the flags
        /// stay false.
        /// </summary>
        public PropostaGeralModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Parameters of the proposal screen: the transaction button follows
        /// ManutencaoPropostaModulo.HabilitaBotaoTransacao for the client and vehicle type.
        /// </summary>
        public RetornaParametrosPropostaResult RetornaParametrosProposta(RetornaParametrosPropostaRequest dados)
        {
            // A null NovoUsado is passed on as its type's default value. The module building the
            // result gets this module's DbContext.
            return new RetornaParametrosPropostaResult
            {
                BtnTransacaoEnabled = new ManutencaoPropostaModulo(DbContext).HabilitaBotaoTransacao(dados.Empresa, dados.Revenda, dados.Cliente, dados.NovoUsado.GetValueOrDefault())
            };
        }

        /// <summary>
        /// Sale types of a proposal (VEI_PROPOSTA.TIPO_VENDA D, F, N), described as in the FAA
        /// proposal without vehicle.
        /// </summary>
        public List<TipoVendaProposta> GetTipoVenda()
        {
            // Builds a new list on every call, so callers may change it without affecting other
            // callers.
            return new List<TipoVendaProposta>
            {
                new TipoVendaProposta { TipoVenda = "D", DesTipoVenda = "Direta (WEB)" },
                new TipoVendaProposta { TipoVenda = "F", DesTipoVenda = "Frotista" },
                new TipoVendaProposta { TipoVenda = "N", DesTipoVenda = "Normal" }
            };
        }

        /// <summary>
        /// Company and dealer are interpolated straight into the SQL text. Sellers whose ATIVO is
        /// null count as active, so only rows marked otherwise are left out.
        /// </summary>
        public SelRegistro SelRegistroVendedor(SelRegistroPropostaGeral pFiltro, int empresa, int revenda, bool multSelecao)
        {
            string strSql = $@"select V.VENDEDOR, V.NOME from FAT_VENDEDOR V 
                        where V.EMPRESA = {empresa}
                        and V.REVENDA = {revenda}
                        and (V.ATIVO = 'S' or V.ATIVO is null)";

            // Configures the picker: key and description columns, '.' between fields and ','
            // between records, the caller's already-selected values and single or multiple choice.
            // After that execute() is called on it and it is returned.
            SelRegistro registros = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Vendedor",
                fCampoDescricao = "Nome",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = strSql,
                Colunas = new string[2] { "Vendedor", "Nome" },
                fMultiplaEscolha = multSelecao,
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados
            };

            registros.execute();

            return registros;
        }

        public SelRegistro SelRegistroDepartamento(SelRegistroPropostaGeral pFiltro, int empresa, int revenda, bool multSelecao)
        {
            // Departments whose INATIVO_CONSULTAS is null are treated like 'N' and stay in the
            // list.
            string strSql = $@"SELECT DEPARTAMENTO, NOME FROM GER_DEPARTAMENTO
                        WHERE EMPRESA = {empresa}
                        AND REVENDA   = {revenda}
                        and (INATIVO_CONSULTAS = 'N' OR INATIVO_CONSULTAS IS  NULL)";

            SelRegistro registros = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Nome",
                fCampoDescricao = "Departamento",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = strSql,
                Colunas = new string[2] { "Nome", "Departamento" },
                fMultiplaEscolha = multSelecao,
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados
            };

            registros.execute();

            return registros;
        }

        public SelRegistro SelRegistroMotivoCancelamento(SelRegistroPropostaGeral pFiltro, int empresa, int revenda, bool multSelecao)
        {
            // Only reasons of type 'V' are listed. coalesce makes a null INATIVO_CONSULTAS count
            // as active, and rows are sorted by code within the company and dealer.
            string strSql = $@"    select 
							              MOTIVO, 
							              DES_MOTIVO
							         from GER_MOTIVO 
							        where coalesce(INATIVO_CONSULTAS,'N') = 'N' 
							         and EMPRESA = {empresa}
							          and REVENDA = {revenda}
                                    and TIPO_MOTIVO = 'V' 
                                    order by EMPRESA, REVENDA, MOTIVO  ";

            SelRegistro registros;

            // The same picker setup as the other lookups, written as separate assignments;
            // execute() is called only after every property is set.
            registros = new SelRegistro();
            registros.fChaveTipoString = false;
            registros.fCampoChave = "Codigo";
            registros.fCampoDescricao = "Nome";
            registros.fSeparadorCampo = ".";
            registros.fSeparadorRegistro = ",";
            registros.fCommandText = strSql;
            registros.Colunas = new string[2] { "Codigo", "Nome" };
            registros.fMultiplaEscolha = multSelecao;
            registros.fIndice = 0;
            registros.fSelecionados = pFiltro.Selecionados;
            registros.execute();

            return registros;

        }

        public SelRegistro SelRegistroTipoUsoVeiculo(SelRegistroPropostaGeral pFiltro, int empresa, int revenda, bool multSelecao)
        {
            // Usage types are filtered by company and dealer and sorted by code, with no
            // active/inactive test.
            string strSql = $@"select TIPO_USO, DES_TIPO_USO from OFI_TIPO_USO_VEICULO
						where 
						EMPRESA = {empresa} 
						and REVENDA = {revenda}
						order by TIPO_USO";

            // The key header carries a trailing period, "Código.". fCampoChave and the first entry
            // of Colunas match character for character.
            SelRegistro Registro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código." ,
                fCampoDescricao = "Descrição" ,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = strSql,
                Colunas = new string[2] { "Código.", "Descrição" },
                fMultiplaEscolha = multSelecao,
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados
            };
            Registro.execute();
            return Registro;
        }
        public SelRegistro SelRegistroFormaContato(SelRegistroPropostaGeral pFiltro, int empresa, bool multSelecao)
        {
            // Contact forms are filtered by company only, so the dealer plays no part in this
            // list.
            string strSql = $@"SELECT FORMA_CONTATO, DES_FORMA_CONTATO FROM CAC_FORMA_CONTATO
                        WHERE EMPRESA = {empresa}";

            SelRegistro registros = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Forma Contato",
                fCampoDescricao = "Forma de Contato",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = strSql,
                Colunas = new string[2] { "Forma Contato", "Forma de Contato" },
                fMultiplaEscolha = multSelecao,
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados
            };

            registros.execute();

            return registros;
        }
        public SelRegistro SelRegistroVeiculo(SelRegistroPropostaGeral pFiltro, int empresa, int usuario, bool multSelecao)
        {
            FuncoesGerais vFuncoesGerais = new FuncoesGerais();
            // The SQL is put together in three pieces. This opening leaves the VEI_SITUACAO
            // subquery open, the permission branch adds its WHERE, and the last piece adds the
            // correlation and the closing parenthesis. They must be appended in this order to form
            // valid SQL.
            string strSql = $@"SELECT V.VEICULO, M.DES_MODELO, V.CHASSI, V.SITUACAO, V.DEPARTAMENTO 
                   FROM VEI_VEICULO V, VEI_MODELO M
                   WHERE V.EMPRESA = {empresa}
                   AND V.SITUACAO IN 
                   (SELECT SITUACAO FROM VEI_SITUACAO";
            // Permission for function 379 decides which situations count. With it, situations
            // located at 'E', or at 'F' with DISP_VENDA 'S', qualify. Without it, only 'E' does.
            bool PermissaoFuncao = vFuncoesGerais.PermissaoFuncao(usuario, 379);

            if (PermissaoFuncao)
            {
                // Com a permissão de poder visualizar ve@culos tanto reservados como à reservar na tela de propostas
                strSql += @" WHERE ( ( LOCALIZACAO = 'E') or (LOCALIZACAO = 'F' and DISP_VENDA = 'S')) ";
            }
            else
            {
                strSql += @"  WHERE LOCALIZACAO = 'E' ";
            }
            // Ties the subquery to the outer row by company and situation, closes it, and joins
            // vehicle to model on company and model code.
            strSql += $@"  AND EMPRESA  = V.EMPRESA
                    AND SITUACAO = V.SITUACAO)
                    AND V.EMPRESA = M.EMPRESA
                     AND V.MODELO = M.MODELO ";



            // Five headers match the five selected columns in order, and "Veiculo" is used as the
            // key.
            SelRegistro registros = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Veiculo",
                fCampoDescricao = "Modelo",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = strSql,
                Colunas = new string[5] { "Veículo", "Modelo", "Chassi", "Situação", "Departamento" },
                fMultiplaEscolha = multSelecao,
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados
            };
            registros.execute();

            return registros;
        }
        public ClienteContatoModel ClienteContato(int cliente)
        {
            // The client number is written into the text after a literal 0, so client 57 yields
            // "0057"... more exactly "057". A value with no digits would still leave the text
            // ending in 0.
            string strSql = $@"select CLI.CLIENTE Cliente, CLI.NOME Nome,
							CLI.DDD_TELEFONE DDDTelefone,
							CLI.TELEFONE Telefone, 
							CLI.DDD_CELULAR DDDCelular, 
							CLI.CELULAR Celular,
							CLI.E_MAIL_CASA EmailCasa, 
							CLI.E_MAIL_TRABALHO EmailTrabalho
							from FAT_CLIENTE CLI 
							where CLI.CLIENTE = 0{cliente}";

            // The object passed as parameters carries cliente, while the statement already has the
            // number written into its text.
            return DbContext.Obter<ClienteContatoModel>(strSql, parameters: new { cliente });
        }

        public SelRegistro SelRegistroModelo(SelRegistroPropostaGeral pFiltro, int empresa, bool multSelecao)
        {
            // A model is listed only when it is neither inactive nor hidden. Null in either column
            // counts as 'N'.
            string strSql = $@"SELECT MODELO,
                       DES_MODELO
                  FROM VEI_MODELO
                 WHERE EMPRESA  = {empresa}
                   AND COALESCE (INATIVO, 'N') = 'N'
                   AND COALESCE (OCULTAR_REGISTRO,'N') = 'N'
                ORDER BY MODELO";

            SelRegistro registros = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Modelo",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = strSql,
                Colunas = new string[2] { "Modelo", "Descrição" },
                fMultiplaEscolha = multSelecao,
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados
            };
            registros.execute();

            return registros;
        }

        public SelRegistro SelRegistroCombustivel(SelRegistroPropostaGeral pFiltro, bool multSelecao)
        {
            // Fuels are global: there is no company or dealer filter, and rows are sorted by
            // description, not code.
            string strSql = $@"select COMBUSTIVEL, DES_COMBUSTIVEL 
                        from VEI_COMBUSTIVEL 
                        order by DES_COMBUSTIVEL";

            SelRegistro registros = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Combustível",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = strSql,
                Colunas = new string[2] { "Combustível", "Descrição" },
                fMultiplaEscolha = multSelecao,
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados
            };

            registros.execute();

            return registros;
        }
        public SelRegistro SelRegistroConsultaPedidos(SelRegistroConsultaPedidosModel pFiltro, bool multSelecao)
        {
            // Lists orders in situation 0 or 1, with model and color descriptions, that no
            // proposal has taken yet. The two dates are formatted on the server as text.
            string strSql = $@"Select VPE.PEDIDO, VPE.REVENDA_ORIGEM, VPE.MODELO, 
                        VMO.DES_MODELO, VPE.ANO_FABRICACAO, VPE.ANO_MODELO,
                        VPE.COMBUSTIVEL, VPE.COR, VEC.DES_COR, 
                        VPE.PEDIDO_FABRICA,
						(SELECT FORMAT(VPE.DTA_PROVAVEL, 'dd/MM/yyyy, hh:mm:ss')) DTA_PROVAVEL, 
						(SELECT FORMAT(VPE.DTA_PROGRAMADA, 'dd/MM/yyyy, hh:mm:ss')) DTA_PROGRAMADA
                        from VEI_PEDIDO VPE, VEI_MODELO VMO, VEI_COR VEC
                        where VPE.EMPRESA = {pFiltro.Empresa}
                        and VPE.SITUACAO in (0, 1)
                        and VMO.EMPRESA = VPE.EMPRESA
                        and VMO.MODELO  = VPE.MODELO
                        and VEC.EMPRESA = VPE.EMPRESA
                        and VEC.COR     = VPE.COR
                        and not exists (Select PEDIDO from VEI_PROPOSTA 
                        where EMPRESA = VPE.EMPRESA
                        and PEDIDO  = VPE.PEDIDO
                        {(pFiltro.Proposta != null ? $" and PROPOSTA != {pFiltro.Proposta}" : "")})
                        order by VPE.PEDIDO";

            // No description column is set for this picker. The twelve headers follow the twelve
            // selected columns in order, with "Nro." as the key.
            SelRegistro registros = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Nro.",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = strSql,
                Colunas = new string[12] { "Nro.", "Rev Origem", "Modelo", "Descrição Modelo", "Ano Fab.", "Ano Mod.", "C", "Cor", "Descrição Cor", "Ped. Fábricação", "Data Provável", "Data Programada" },
                fMultiplaEscolha = multSelecao,
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados
            };

            registros.execute();

            return registros;
        }
        public SelRegistro SelRegistroSegmento(SelRegistroPropostaGeral pFiltro, int empresa, bool multSelecao)
        {
            // Segments are not filtered by the empresa argument, which this method never uses.
            string strSql = $@"select SEGMENTO, DES_SEGMENTO 
                        from FAT_SEGMENTO 
                        order by DES_SEGMENTO";

            SelRegistro registros = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Segmento.",
                fCampoDescricao = "Descricao Segmento",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = strSql,
                Colunas = new string[2] { "Segmento.", "Descricao Segmento" },
                fMultiplaEscolha = multSelecao,
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados
            };

            registros.execute();

            return registros;
        }

        public List<ObservacaoPadraoModel> GetObservacaoPadrao(int empresa, int revenda)
        {
            // Unlike the pickers, company and dealer are passed here as bound parameters.
            return DbContext.ObterLista<ObservacaoPadraoModel>(@"select EMPRESA Empresa, REVENDA Revenda, OBSERVACAO_PADRAO ObservacaoPadrao,
																ABREVIADA Abreviada,OBSERVACAO Observacao
																from GER_OBSERVACAO_PADRAO
																WHERE EMPRESA = :empresa
																and REVENDA = :revenda", new { empresa, revenda });
        }
        /// <summary>
        /// Esse metodo cancela a avaliação da proposta
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="Avaliacao"></param>
        public void ClickExcluirAvaliacao(int empresa, int revenda, int Avaliacao)
        {
            // This instance is created without company or dealer, and its Marca alone decides
            // whether the activity below is recorded.
            GerRevendaModulo vRegRevenda = new GerRevendaModulo();
            FuncoesGerais vFuncoesGerais = new FuncoesGerais();

            // For any brand other than "TOYO" the method returns without touching the database.
            if (vRegRevenda.Marca == "TOYO")
            {
                // Finds the contact and CRM record of the proposal linked to this evaluation. It
                // joins the proposal to its order, and to the record whose main contact is the
                // proposal's contact in the same company and dealer.
                var vPropostasAvaliacao = DbContext.ToDictionary(@"SELECT VPRO.CONTATO, CF.FICHA 
						FROM VEI_PROPOSTA VPRO 
						INNER JOIN CAC_FICHA CF 
							ON (CF.CONTATO_PRINCIPAL = VPRO.CONTATO 
							AND CF.EMPRESA = VPRO.EMPRESA 
							AND CF.REVENDA = VPRO.REVENDA) 
						INNER JOIN VEI_PEDIDO VPED 
							ON (VPRO.PEDIDO = VPED.PEDIDO 
							AND VPRO.EMPRESA = VPED.EMPRESA) 
						LEFT OUTER JOIN VEI_AVALIACAO_PROPOSTA VAP 
								ON (VAP.EMPRESA = VPRO.EMPRESA 
							AND VAP.REVENDA = VPRO.REVENDA 
							AND VAP.PROPOSTA = VPRO.PROPOSTA) 
						WHERE VAP.AVALIACAO = :Avaliacao", new { Avaliacao });

                // Convert.ToInt64 and Convert.ToInt32 throw when the column holds DBNull, so a
                // proposal without a matching record aborts before anything is inserted.
                object vFicha = vPropostasAvaliacao["FICHA"];
                long lngFicha = Convert.ToInt64(vFicha);

                object vContato = vPropostasAvaliacao["CONTATO"];
                int lngContato = Convert.ToInt32(vContato);



                DateTime agora = DateTime.Now;
                // The next activity id comes from BuscaProximoNumeroTran for
                // CAC_ATIVIDADE.ID_ATIVIDADE in this company and dealer, and is taken just before
                // the insert.
                int idAtividade = vFuncoesGerais.BuscaProximoNumeroTran(empresa, revenda, "CAC_ATIVIDADE", "ID_ATIVIDADE");
                // Records an activity with code 'UAP' and status 'P', stamped with the local time.
                // For evaluation 12 its remark reads "Exclusão da avaliação (12)". Within this
                // method this insert is the only write.
                DbContext.Execute(@"INSERT INTO CAC_ATIVIDADE(ID_ATIVIDADE, EMPRESA, REVENDA, CONTATO, AVALIACAO, 
                                                   FICHA, DTA_ATIVIDADE, OBERSERVACAO, COD_ATIVIDADE, STATUS) VALUES (
                                                   :idAtividade ,
                                                   :empresa ,
                                                   :revenda ,
                                                   :contato ,
                                                   :Avaliacao,
                                                   :ficha ,
                                                   :agora  ,
                                                   :observacao
                                                   ,'UAP','P')", new { idAtividade, empresa, revenda, contato = lngContato, Avaliacao, ficha = lngFicha, agora, observacao = $"Exclusão da avaliação ({Avaliacao})" });

            }


        }
        /// <summary>
        /// Esse metodo retoed o nome e a descpção
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <param name="multSelecao"></param>
        /// <returns></returns>
        public SelRegistroListaFixa<OpcionaisRequest> ClickSelRegistroSelecionarOpcionais(SelRegistroSelecionarOpcionaisModel pFiltro, bool multSelecao)
        {
            // Starts from every option of the model and left-joins the edition price for the given
            // model year and edition. coalesce then picks the edition price when it exists and the
            // model price otherwise, so options with no edition row still appear. If AnoMod
            // formats as empty, the literal still reads 0.
            string strSql = $@"select m.OPCIONAL_PUB as OpcionalPub, o.DES_OPCIONAL as DesOpcional, m.EMPRESA as Empresa, m.MODELO as Modelo, m.OPCIONAL as Opcional, 
                          coalesce(e.VAL_OPCIONAL, m.VAL_OPCIONAL) ValOpcional
                     from vei_opcional_modelo m 
                    inner join vei_opcional o 
                      on (o.opcional = m.opcional)
                    left outer join vei_opcional_modelo_edicao e 
                      on (e.empresa  = m.empresa and 
                         e.modelo   = m.modelo and 
                          e.opcional = m.opcional and 
                          e.ano_modelo = 0{pFiltro.AnoMod} and 
                          e.edicao   = :edicao)
                    where m.EMPRESA  =   {pFiltro.EmpresaContato}
                      and m.MODELO   = :codModelo
                    order by m.OPCIONAL_PUB, o.DES_OPCIONAL";

            // Uses '?' between fields and ';' between records, unlike the '.' and ',' of the other
            // pickers.
            var registros = new SelRegistroListaFixa<OpcionaisRequest>
            {
                fChaveTipoString = false,
                fCampoChave = "Código.",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = "?",
                fSeparadorRegistro = ";",
                fCommandText = strSql,
                Colunas = new string[4] { "Código.", "Descrição", "Opcional", "Valor Opcional" },
                fMultiplaEscolha = multSelecao,
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados
            };

            //Executa a consulta no banco de dados
            List<OpcionaisRequest> pDados = DbContext.ObterLista<OpcionaisRequest>(registros.fCommandText, new { edicao = pFiltro.Edicao?.ToString() ?? "", codModelo = pFiltro.CodModelo ?? "" });
            //Atributo que vai mapear os campos para retornar para a fábrica
            List<string> listaCampos = new List<string>() { "OpcionalPub", "DesOpcional", "Opcional", "ValOpcional" };
            // The query runs here through DbContext, not through execute(). A null edition or
            // model code becomes an empty string. The four names in listaCampos follow the four
            // headers in order, so changing either list means changing the other to match.
            return registros.SelRegistroDadosMocados(pDados, listaCampos, registros);
        }
        /// <summary>
        /// Verifica se o usuário é um vendedor e retorna o código caso ele seja um vendedor
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Usuario"></param>
        /// <returns></returns>
        public RetornaVendedorUsuarioModel RetornaVendedorUsuario(int Empresa, int Revenda, int Usuario)
        {
            // Looks up the seller by user, company and dealer using bound parameters. The result
            // is whatever Obter maps from the first matching row, if there is one.
            string strSql = @"select VENDEDOR Vendedor, DEPARTAMENTO Departamento from FAT_VENDEDOR 
						where USUARIO = :Usuario 
						and EMPRESA = :Empresa 
						and REVENDA = :Revenda";

            return DbContext.Obter<RetornaVendedorUsuarioModel>(strSql, parameters: new { Usuario, Empresa, Revenda });
        }

        /// <summary>
        /// Opções do filtro NovoUsado da consulta de propostas (0 novo, 1 usado).
        /// </summary>
        public List<ConsultaPropostaDropDown> ConsultaNovoUsado()
        {
            // The codes are strings, so the consumer compares text, not numbers.
            return new List<ConsultaPropostaDropDown>
            {
                new ConsultaPropostaDropDown { Codigo = "0", Descricao = "NOVO" },
                new ConsultaPropostaDropDown { Codigo = "1", Descricao = "USADO" }
            };
        }

        /// <summary>
        /// Opções do filtro TipoProposta da consulta de propostas (0 com veículo, 1 sem veículo).
        /// </summary>
        public List<ConsultaPropostaDropDown> ConsultaTipoProposta()
        {
            return new List<ConsultaPropostaDropDown>
            {
                new ConsultaPropostaDropDown { Codigo = "0", Descricao = "COM VEICULO" },
                new ConsultaPropostaDropDown { Codigo = "1", Descricao = "SEM VEICULO" }
            };
        }

        /// <summary>
        /// Opções do filtro TipoVenda da consulta de propostas (0 direta, 1 frotista, 2 normal: TIPO_VENDA D, F, N).
        /// </summary>
        public List<ConsultaPropostaDropDown> ConsultaTipoVenda()
        {
            // The codes are positions 0, 1 and 2, not the letters stored in the proposal, so a
            // consumer must map each position to its letter before filtering.
            return new List<ConsultaPropostaDropDown>
            {
                new ConsultaPropostaDropDown { Codigo = "0", Descricao = "DIRETA" },
                new ConsultaPropostaDropDown { Codigo = "1", Descricao = "FROTISTA" },
                new ConsultaPropostaDropDown { Codigo = "2", Descricao = "NORMAL" }
            };
        }
    }
}
