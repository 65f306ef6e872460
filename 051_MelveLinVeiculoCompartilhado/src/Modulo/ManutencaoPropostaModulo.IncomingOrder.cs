/*
 * Adds proposal-maintenance actions for two features: changing the chassis registered on a pending
 * Incoming Order, and choosing the pricing transaction for a vehicle. The Incoming Order path is
 * IncomingOrderTrocaChassi, which decides whether the user must confirm and then calls
 * AlterarChassiIncomingOrder. That method reads the pending log row and sends an XML request to
 * the web service. It records the reply and returns an error text, or an empty string on success.
 * The pricing path is also two steps. BuscarTransacaoPrecificacaoVeiculoSelRegistro builds a
 * selection grid whose key is "Código;TributacaoDestino;Cfo". BuscarTransacaoPrecificacaoVeiculo
 * then splits that key string and feeds its parts to the vehicle value recalculation.
 */
using MelveLin.DTO.Exceptions;
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Relatorios;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.IncomingOrder;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;


namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Classe com acoes da tela de manutenção de proposta
    /// </summary>
    public partial class ManutencaoPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Returns true while today is on or before the date stored in the GER_PARAM_CORINGA
        /// parameter, and false after it. A blank or missing value falls back to 01/01/0001, which
        /// is always in the past, so the result is false. The stored value is parsed with the pt-BR
        /// culture, so a value that is not a dd/MM/yyyy date makes Convert.ToDateTime throw a
        /// FormatException.
        /// </summary>
        private bool VigenciaLimiteTroco()
        {
            string commandText = "select VALOR from GER_PARAM_CORINGA where PARAMETRO = 'NT20203.004_PROD_LIMITETROCO'";

            var valParam = this.DbContext.ExecuteScalar<string>(commandText);            
            var param = !string.IsNullOrWhiteSpace(valParam) ? valParam : "01/01/0001"; 

            // Today is turned into a dd/MM/yyyy string and parsed back with the same culture,
            // which drops the time of day. Both sides are then plain dates. For example, a
            // parameter of 15/03/2030 checked on 15/03/2030 compares equal (0) and returns true,
            // and checked on 16/03/2030 compares as -1 and returns false.
            var dtAtual = DateTime.Now.Date.ToString("dd/MM/yyyy");
            var culture = new CultureInfo("pt-BR");
            if (DateTime.Compare(Convert.ToDateTime(param, culture), Convert.ToDateTime(dtAtual, culture))
                != -1)

            {
                return true;
            }

            return false;
        }
        #region Interação com Bancos

        /// <summary>
        /// Faz a verificação de chassi teclado para envio do Incoming Order
        /// </summary>
        /// <param name="request"></param>
        public void IncomingOrderTrocaChassi(IncomingOrderTrocaChassiRequest request)
        {
            string mensagem = "";

            // The chassis change goes straight through when a reason is given or when the request
            // is not in the flow that changes a proposal that already has a chassis. The
            // justification is forwarded only when a chassis was informed.
            if (!string.IsNullOrEmpty(request.Motivo) || string.IsNullOrEmpty(request.ChassiFluxoAlteraPropostaComChassi))
            {
                mensagem = AlterarChassiIncomingOrder(request.Empresa, request.Revenda, request.Proposta, request.Chassi, request.Motivo, !string.IsNullOrEmpty(request.Chassi));
            }
            else if (!string.IsNullOrEmpty(request.ChassiFluxoAlteraPropostaComChassi))
            {
                // This is the first pass with no reason and no answer yet. Code 208 carries a
                // yes/no dialog model to the client, and the client is expected to send
                // PerguntaMotivoNaoPreenchido back as "S" or another value.
                if (string.IsNullOrEmpty(request.PerguntaMotivoNaoPreenchido))
                {
                    MelveLin.ExceptionManager.BeltaroDialogConfirmationModel result = MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo.PerguntaSimNao("Para Incoming Order com Chassi vinculado, deve ser preenchido a justificativa. Caso esteja em branco, o Incoming Order será processado com erro. Deseja prosseguir?");
                    throw new MelveLin.ExceptionManager.BeltaroException("Operação necessita de confirmação", "", null, 208, "", result);
                }

                // Only an explicit "S" lets the change proceed without a reason. Any other answer
                // stops with code 412.
                if (request.PerguntaMotivoNaoPreenchido == "S")
                {
                    mensagem = AlterarChassiIncomingOrder(request.Empresa, request.Revenda, request.Proposta, request.Chassi, request.Motivo, !string.IsNullOrEmpty(request.Chassi));
                }
                else
                {
                    throw new MelveLin.ExceptionManager.BeltaroException("Preencha um motivo!", null, 412, "", null);
                }
            }

            // AlterarChassiIncomingOrder returns an empty string when it succeeds or when no
            // pending Incoming Order exists. Any other text is its error message, and it is raised
            // here with code 412.
            if (!string.IsNullOrEmpty(mensagem))
            {
                throw new MelveLin.ExceptionManager.BeltaroException(mensagem, null, 412, "", null);
            }
        }

        /// <summary>
        /// Verifica se a proposta esta com IO pendente de processamento
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="proposta"></param>
        /// <param name="chassiAux"></param>
        /// <returns></returns>
        public bool ExisteIncomingOrder(int empresa, int revenda, int proposta, out string chassiAux)
        {
            chassiAux = "";
            // The document is built differently for each database. A company customer (FISJUR =
            // 'J') uses CGC as is. A person's CPF is left-padded with zeros to 11 digits, for
            // example 1234567 becomes "00001234567"; Oracle does this with lpad and other
            // databases with right(replicate(...)). Usu takes the seller's CPF and falls back to
            // the user code when that CPF is null. The inner joins mean a proposal without a
            // contact, client, seller, user, revenda or VWB_PARAMETRO row yields nothing.
            string sql = $@"SELECT LG.INCOMING_ORDER IncomingOrder, VWB.NUMERO_DN NumeroDn, CASE WHEN FC.FISJUR = 'J'
                   THEN CAST(FPJ.CGC AS VARCHAR(14))
                                       ELSE {(DbContext.IsOracle() ? "lpad(CAST(fpf.cpf AS VARCHAR(11)), 11, '0')" : "right(replicate('0',11) + cast(fpf.cpf AS VARCHAR(11)), 11) ")} END CpfCnpj,
                                       VV.CHASSI Chassi, 
                       COALESCE(FV.CPF, GU.USUARIO) AS Usu
                  FROM VEI_PROPOSTA VP INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = VP.EMPRESA AND CC.REVENDA = VP.REVENDA AND CC.CONTATO = VP.CONTATO)
                             INNER JOIN FAT_CLIENTE FC ON (CC.CLIENTE = FC.CLIENTE)
                             LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FC.CLIENTE = FPJ.CLIENTE)
                             LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)
                             INNER JOIN FAT_VENDEDOR FV ON (VP.VENDEDOR = FV.VENDEDOR and FV.EMPRESA = VP.EMPRESA AND FV.REVENDA = VP.REVENDA)
                             INNER JOIN GER_USUARIO GU ON (FV.USUARIO = GU.USUARIO)
                             INNER JOIN GER_REVENDA GR ON (GR.EMPRESA = VP.EMPRESA AND GR.REVENDA = VP.REVENDA)
                             INNER JOIN VWB_PARAMETRO VWB ON (VWB.EMPRESA = GR.EMPRESA AND VWB.REVENDA = GR.REVENDA)
                             LEFT JOIN VEI_VEICULO VV ON (VV.EMPRESA = VP.EMPRESA_VEICULO AND VV.VEICULO = VP.VEICULO), 
                     VWB_LOG_INCOMING_ORDER LG
                  WHERE
                    VP.PROPOSTA = :proposta
                      AND VP.EMPRESA = :empresa
                      AND VP.REVENDA = :revenda
                    AND LG.PROPOSTA = VP.PROPOSTA
                    AND LG.EMPRESA = VP.EMPRESA
                    AND LG.REVENDA = VP.REVENDA
                    and lg.status = 'P' ";

            ConsultaPropostaIncomingOrderModel propostaIncomingOrder = DbContext.Obter<ConsultaPropostaIncomingOrderModel>(sql, new { empresa, revenda, proposta });
            if (propostaIncomingOrder != null)
            {
                chassiAux = propostaIncomingOrder.Chassi;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Faz as validações e em seguida faz a alteracao do chassi perante o Incoming Order
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="proposta"></param>
        /// <param name="chassi"></param>
        /// <param name="justificativaMudancaChassi"></param>
        /// <param name="alteraPropostaComChassi"></param>
        /// <returns></returns>
        public string AlterarChassiIncomingOrder(int empresa, int revenda, int proposta, string chassi, string justificativaMudancaChassi, bool alteraPropostaComChassi = false)
        {
            AlteraChassiIoModel modelo = new AlteraChassiIoModel();
            string sql = $@"SELECT LG.INCOMING_ORDER IncomingOrder, VWB.NUMERO_DN NumeroDn, CASE WHEN FC.FISJUR = 'J'
                   THEN CAST(FPJ.CGC AS VARCHAR(14))
                                       ELSE {(DbContext.IsOracle() ? "lpad(CAST(fpf.cpf AS VARCHAR(11)), 11, '0')" : "right(replicate('0',11) + cast(fpf.cpf AS VARCHAR(11)), 11) ")} END CpfCnpj,
                                       VV.CHASSI Chassi, 
                       COALESCE(FV.CPF, GU.USUARIO) AS Usu
                  FROM VEI_PROPOSTA VP INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = VP.EMPRESA AND CC.REVENDA = VP.REVENDA AND CC.CONTATO = VP.CONTATO)
                             INNER JOIN FAT_CLIENTE FC ON (CC.CLIENTE = FC.CLIENTE)
                             LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FC.CLIENTE = FPJ.CLIENTE)
                             LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)
                             INNER JOIN FAT_VENDEDOR FV ON (VP.VENDEDOR = FV.VENDEDOR and FV.EMPRESA = VP.EMPRESA AND FV.REVENDA = VP.REVENDA)
                             INNER JOIN GER_USUARIO GU ON (FV.USUARIO = GU.USUARIO)
                             INNER JOIN GER_REVENDA GR ON (GR.EMPRESA = VP.EMPRESA AND GR.REVENDA = VP.REVENDA)
                             INNER JOIN VWB_PARAMETRO VWB ON (VWB.EMPRESA = GR.EMPRESA AND VWB.REVENDA = GR.REVENDA)
                             LEFT JOIN VEI_VEICULO VV ON (VV.EMPRESA = VP.EMPRESA_VEICULO AND VV.VEICULO = VP.VEICULO), 
                     VWB_LOG_INCOMING_ORDER LG
                  WHERE
                    VP.PROPOSTA = :proposta
                      AND VP.EMPRESA = :empresa
                      AND VP.REVENDA = :revenda
                    AND LG.PROPOSTA = VP.PROPOSTA
                    AND LG.EMPRESA = VP.EMPRESA
                    AND LG.REVENDA = VP.REVENDA
                    and lg.status = 'P' ";

            var result = DbContext.Obter<ConsultaPropostaIncomingOrderModel>(sql, new { empresa, revenda, proposta });
            bool atualizado = false;
            // Without a pending row, atualizado stays false and no web service call is made, so
            // the method returns an empty string just as it does on success.
            if (result != null)
            {
                // The justification goes into the XML only in the flow where the proposal already
                // has a chassis. Otherwise it is left unset on the model.
                if (alteraPropostaComChassi)
                {
                    modelo.JustificativaMudancaChassi = justificativaMudancaChassi;
                }

                modelo.IncomingOrder = result.IncomingOrder.ToString();
                modelo.DealerNumber = result.NumeroDn;
                modelo.CpfCnpjCliente = result.CpfCnpj;
                // The chassis sent is the new one passed in, not the one read from VEI_VEICULO.
                // The other fields identify the existing order and customer.
                modelo.Chassi = chassi;
                modelo.Usuario = result.Usu;

                atualizado = true;
            }


            if (atualizado)
            {
                // The URL, user and password for the service come from the VW parameters of this
                // company and revenda. They must be loaded before a token can be requested.
                MelveLin.Fabrica.VW.Modulos.VwbParametroModulo fabricaVw = new MelveLin.Fabrica.VW.Modulos.VwbParametroModulo(this.DbContext);

                DTO.Models.Fabrica.VW.CredenciaisIncomingOrderModel credIncomingOrder = fabricaVw.ObterCredenciaisIntegracaoIncomingOrder(empresa, revenda);
                MelveLin.Financeiro.Modulos.IncomingOrderModulo beltaroIncoming = new MelveLin.Financeiro.Modulos.IncomingOrderModulo();

                string xml = beltaroIncoming.GerarXmlAlterarChassi(modelo);
                string tokenAcesso = beltaroIncoming.ObterToken(credIncomingOrder.UsuarioIncomingOrder, credIncomingOrder.SenhaIncomingOrder);

                // An empty reply is treated as a failed call and produces the generic failure
                // message further down.
                var retorno = beltaroIncoming.Enviar(credIncomingOrder.UrlWsIncomingOrder, tokenAcesso, xml);
                if (!string.IsNullOrEmpty(retorno))
                {
                    string mensagemRetorno = beltaroIncoming.ParseXml(retorno, "mensagemRetorno");
                    string status = beltaroIncoming.ParseXml(retorno, "status");
                    // Convert.ToInt32 returns 0 for a null string and throws on text that is not a
                    // number. A reply missing these tags or holding non-numeric values therefore
                    // affects what is logged or raises an exception.
                    int codigoRetorno = Convert.ToInt32(beltaroIncoming.ParseXml(retorno, "codigoRetorno"));
                    int incomingOrder = Convert.ToInt32(beltaroIncoming.ParseXml(retorno, "incomingOrder"));

                    // Only a reply with a message is logged. The log row records type "A", the
                    // status, the code, the chassis, both XML documents and the send time, so
                    // every answered request leaves a trace in the database.
                    if (!string.IsNullOrEmpty(mensagemRetorno))
                    {

                        beltaroIncoming.GravarIncomingOrder(new CriarIncomingOrderModel
                        {
                            Empresa = empresa,
                            Revenda = revenda,
                            Proposta = proposta,
                            CodigoRetorno = codigoRetorno,
                            Tipo = "A",
                            Status = status,
                            MensagemRetorno = mensagemRetorno,
                            Chassi = chassi,
                            DtaEnvio = DateTime.Now,
                            XmlEnvio = xml,
                            XmlRetorno = retorno,
                            IncomingOrder = incomingOrder,
                        });

                        // Codes 214, 219, 220 and 326 count as success even with status "E". For
                        // any other code, status "E" returns the service message as an error. For
                        // example, code 500 with status "E" returns its message, while code 219
                        // with status "E" falls through to success.
                        switch (codigoRetorno)
                        {
                            case 214:
                            case 219:
                            case 220:
                            case 326: break;
                            default:
                                if (status == "E")
                                    return mensagemRetorno;
                                break;
                        }


                    }
                    else
                    {
                        // A reply with no message text is reported as a failure naming the
                        // Incoming Order number.
                        return string.Format("Não foi possível alterar o Chassi do Incoming Order {0}", modelo.IncomingOrder);
                    }
                }
                else
                {
                    return string.Format("Não foi possível alterar o Chassi do Incoming Order {0}", modelo.IncomingOrder);
                }
            }

            // This is reached when no pending order was found or when the service reply was
            // accepted.
            return "";
        }
        /// <summary>
        /// Verifica se algum resultado referente a proposta enviada para o servidor, retornada na consulta usada na variável result, satisfaz o parâmetro pesquisado. 
        /// </summary> 
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="cliente"></param>
        /// <param name="veiculo"></param>
        /// <param name="modulo"></param>
        /// <returns></returns>
        public bool ExisteTransacaoPrecificacaoVeiculo(int empresa, int revenda, int cliente, string veiculo, IPrecificacaoVeiculoModulo modulo)
        {
            var result = modulo.VerificaPrecificacao(new VerificaPrecificacaoVeiculoModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Cliente = cliente,
                Veiculo = veiculo,
                Transacao = "",
            });
            return (result != null) && (result.ClienteEmpresaGrupo);
        }

        /// <summary>
        /// método que realiza a consulta da transação de precificação e do veiculo selecionado e com essas informações é gerada uma consulta que cria o objeto SelRegistro
        /// respectivo a primeira tab da janela.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="multiplaEscolha"></param>
        /// <returns></returns>
        public SelRegistro BuscarTransacaoPrecificacaoVeiculoSelRegistro(BuscarTransacaoPrecificacaoVeiculoSelRegistroRequest request, bool multiplaEscolha = false)
        {

            VeiVeiculoModel veiVeiculoFiscal = new MelveLin.Veiculo.Modulo.VeiVeiculoModulo().ObterVeiculo(request.EmpresaVeiculo, request.Veiculo);
            var cliente = new MelveLin.Faturamento.Modulo.FatClienteModulo().ObterClienteSimplificado(request.Cliente);
            var parametroVeiculo = new MelveLin.Veiculo.Modulo.VeiParametroModulo().ObterVeiParametro(request.Empresa, request.Revenda);
            var ufEntregaCliente = "";
            // The customer's delivery state is used when filled, otherwise the state of the
            // company's revenda, so the transaction matches the state the vehicle goes to.
            if (string.IsNullOrEmpty(cliente.UfEntrega))
            {
                ufEntregaCliente = new GerRevendaModulo().ObterUf(request.Empresa, request.Revenda);
            }
            else
            {
                ufEntregaCliente = cliente.UfEntrega;
            }
            int? categoria = cliente.Categoria;

            // 'X' stays as the fiscal operation when no tax code is found for the vehicle's
            // TributaVeiculo. The query then matches only rows whose OPERACAO_FISCAL is 'X'.
            char operacaoFiscal = 'X';
            var codigotributacao = new MelveLin.Geral.Modulos.GerCodigoTributacaoModulo().ObterCodigoTributacao(request.Empresa, veiVeiculoFiscal.TributaVeiculo);
            if (codigotributacao != null)
            {
                operacaoFiscal = codigotributacao.OperacaoFiscal;

            }

            // These filters apply to the CFOP branch only. They also append the user-group
            // transaction permission fragment, so this branch lists only transaction types that
            // the requesting user may use.
            string whereGErtm = " and TT.TIPO = 'S'\r\n                            and CF.UF = :uf\r\n                            and CF.CATEGORIA = :categoria\r\n                            and CT.OPERACAO_FISCAL = :operacaoFiscal\r\n                            and TT.SUBTIPO_TRANSACAO = 'N'\r\n                            and TT.UTILIZA_VEICULOS = 'S' \r\n                            " + new UsuariosModulo().TransacoesPermitidasGrupoUsuarioSQL(request.Usuario, "TT.TIPO_TRANSACAO");
            // When a leasing-outside-state transaction is configured, it is left out of the CFOP
            // branch. The parameter is passed anyway, even when this filter is not added.
            if (!string.IsNullOrEmpty(parametroVeiculo.TransacaoLeasingForaUf))
            {
                whereGErtm += "and CF.TIPO_TRANSACAO <> :TransacaoLeasingForaUf ";
            }


            // NovoUsado 'N' keeps transactions enabled for new vehicles. Any other value,
            // including used, keeps those enabled for used vehicles.
            if (veiVeiculoFiscal.NovoUsado == 'N')
            {
                whereGErtm += "and TT.UTILIZA_VEICULOS_NOVOS = 'S' ";
            }
            else
            {
                whereGErtm += "and TT.UTILIZA_VEICULOS_USADOS = 'S' ";

            }
            whereGErtm += "and CF.CODIGO_TRIBUTACAO_ORI = :TributaVeiculo ";

            // The NCM branch keeps rows whose NCM range contains the vehicle's PosicaoFiscal. It
            // applies the same fixed type, state, category, operation and subtype filters inline,
            // but it has no user-group permission fragment and no leasing exclusion. UNION drops
            // rows that come out identical in both branches.
            var query = $@"select    
                   CF.TIPO_TRANSACAO Codigo,   
				   TT.DES_TIPO_TRANSACAO Transacao,  
                   CF.UF Uf,             
				   CF.CATEGORIA Categoria,
				   CF.CODFISCAL_OPERACAO Cfo,
				   CF.CODIGO_TRIBUTACAO_ORI Tributacao, 
				   CF.CODIGO_TRIBUTACAO TributacaoDestino, 
				   CF.SITUACAO Situacao,
				   TT.TIPO Tipo,                    
                   TT.SUBTIPO_TRANSACAO Subtipo,  
				   'RefCFOP' Referencia

              from FAT_REF_CODIGO_FISCAL CF,   
                   GER_CODIGO_TRIBUTACAO CT,   
                  FAT_CODFISCAL_OPERACAO CO,  
                  FAT_TIPO_TRANSACAO TT,      
                   FAT_CATEGORIA_CLIENTE CC,   
                   VEI_SITUACAO ST,            
                   GER_ESTADO ES
               where CF.EMPRESA = CO.EMPRESA     
               and CF.REVENDA = CO.REVENDA     
               and CF.CODFISCAL_OPERACAO = CO.CODFISCAL_OPERACAO    
               and CF.TIPO_TRANSACAO = TT.TIPO_TRANSACAO            
               and CF.CATEGORIA = CC.CATEGORIA                      
               and CF.EMPRESA = ST.EMPRESA                          
               and CF.SITUACAO = ST.SITUACAO                        
               and CF.UF = ES.UF                                    
               and CF.EMPRESA = CT.EMPRESA                          
               and CF.CODIGO_TRIBUTACAO_ORI = CT.CODIGO_TRIBUTACAO  
               and CF.EMPRESA = :Empresa
               and CF.REVENDA = :Revenda
               and coalesce(TT.INATIVO_CONSULTAS, 'N') = 'N'
                        {whereGErtm} 
union 
    
                select    
                   CF.TIPO_TRANSACAO Codigo,   
				   TT.DES_TIPO_TRANSACAO Transacao,  
                   CF.UF Uf, 
				   CF.CATEGORIA Categoria,
				   CF.CODFISCAL_OPERACAO Cfo,
				   CF.COD_TRIBUTACAO_ORI Tributacao,
				   CF.COD_TRIBUTACAO_DEST TributacaoDestino,
				   CF.SITUACAO Situacao,
				   TT.TIPO Tipo,                    
                   TT.SUBTIPO_TRANSACAO Subtipo,  
				   'RefNCM' Referencia
                       FROM FAT_REF_NCM_COD_TRIB  CF, 
                            GER_CODIGO_TRIBUTACAO  CT, 
                            FAT_CODFISCAL_OPERACAO CO,
                            FAT_TIPO_TRANSACAO     TT, 
                            FAT_CATEGORIA_CLIENTE  CC, 
                            VEI_SITUACAO           ST, 
                            GER_ESTADO             ES
                    WHERE CF.EMPRESA = CO.EMPRESA 
                        AND CF.REVENDA = CO.REVENDA 
                        AND CF.CODFISCAL_OPERACAO = CO.CODFISCAL_OPERACAO 
                        AND CF.TIPO_TRANSACAO = TT.TIPO_TRANSACAO 
                        AND CF.CATEGORIA = CC.CATEGORIA 
                        AND CF.EMPRESA = ST.EMPRESA 
                        AND CF.SITUACAO = ST.SITUACAO 
                        AND CF.UF = ES.UF 
                        AND CF.EMPRESA = CT.EMPRESA 
                        AND CF.COD_TRIBUTACAO_ORI = CT.CODIGO_TRIBUTACAO 
                        AND CF.EMPRESA = :Empresa
                        AND CF.REVENDA = :Revenda
                        AND :PosicaoFiscal between CF.NCM_INICIAL AND CF.NCM_FINAL 
                        AND TT.TIPO = 'S'
                        AND CF.UF= :uf
                        AND CF.CATEGORIA= :categoria
                        AND CT.OPERACAO_FISCAL = :operacaoFiscal
                        AND TT.SUBTIPO_TRANSACAO= 'N'
                        AND TT.UTILIZA_VEICULOS = 'S' ";
            // The same new/used filter as in the CFOP branch is appended to the end of the NCM
            // branch. This is why the origin tax code condition must follow it.
            if (veiVeiculoFiscal.NovoUsado == 'N')
            {
                query += "and TT.UTILIZA_VEICULOS_NOVOS = 'S' ";
            }
            else
            {
                query += "and TT.UTILIZA_VEICULOS_USADOS = 'S' ";

            }
            query += "and CF.COD_TRIBUTACAO_ORI = :TributaVeiculo ";

            SelRegistro sel = new SelRegistro();
            sel.fCaption = "Seleção de Vendedor";
            sel.fChaveTipoString = false;
            // The key joins code, destination taxation and CFO with ';'.
            // BuscarTransacaoPrecificacaoVeiculo relies on exactly this order when it splits the
            // selection.
            sel.fCampoChave = "Código;TributacaoDestino;Cfo";
            sel.fCommandText = query;
            sel.Colunas = new string[] { "Código", "Transação", "UF", "Categoria", "Cfo", "Tributação", "TributacaoDestino", "Situação", "Tipo", "Subtipo", "Referência" };
            sel.fMultiplaEscolha = multiplaEscolha;
            sel.fSelecionados = request.Selecionados;

            // The property names must match the bind names in both branches. uf, categoria and
            // operacaoFiscal are shared by the CFOP and NCM parts.
            sel.Parameters = new
            {
                PosicaoFiscal = veiVeiculoFiscal.PosicaoFiscal,
                TributaVeiculo = veiVeiculoFiscal.TributaVeiculo,
                TransacaoLeasingForaUf = parametroVeiculo.TransacaoLeasingForaUf,
                categoria = categoria,
                uf = ufEntregaCliente,
                operacaoFiscal = operacaoFiscal,
                Empresa = request.Empresa,
                Revenda =  request.Revenda,

            };

            return sel;

        }
        /// <summary>
        /// Método usado pelo botão to a tela de "Selecionar Códigos de Transação - Precificação". Pega o retorna para realizar a troca do Código de Transação e das Tributações.
        /// Misto de Manut_Proposta_F.pas BtnSeleciona Click
        /// </summary>
        /// <param name="request"></param> 
        /// <param name="precificacaoVeiculoModulo"></param>
        /// <returns></returns>
        public AtualizaValorVeiculoResult BuscarTransacaoPrecificacaoVeiculo(RealizaTransacaoPrecificacaoVeiculoRequest request, MelveLin.DTO.Interfaces.VeiculoCompartilhado.IPrecificacaoVeiculoModulo precificacaoVeiculoModulo)
        {

            // A null or empty selection is rejected with code 412 before anything is split.
            if (string.IsNullOrEmpty(request.Selecionados))
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Nenhum registro selecionado!", null, 412, "", null);
            }
            // The split follows the grid key order. For example, "101;40;5102" gives transaction
            // "101", taxation 40 and fiscal code 5102. A selection with fewer than three parts
            // throws IndexOutOfRangeException at the indexing below.
            string[] selecionados = request.Selecionados.Split(';');
            MelveLin.Veiculo.Modulo.VeiNegociacaoModulo veiModulo = new MelveLin.Veiculo.Modulo.VeiNegociacaoModulo();
            // A null NovoUsado is sent as 'N', so it is priced as a new vehicle.
            var retorno = veiModulo.AtualizaValorVeiculo(new AtualizaValorVeiculoRequest
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Veiculo = request.Veiculo,
                Edicao = request.Edicao,
                AnoModelo = request.AnoModelo,
                Chassi = request.Chassi,
                Modelo = request.Modelo,
                NovoUsado = request.NovoUsado.GetValueOrDefault('N'),
                ValFrete = 0,
                ValSeguro = 0,
                ValVeiculo = 0,
                UsaPrecificacao = true,
                TransacaoPrecificacao = selecionados[0],
                TributacaoPrecificacao = selecionados[1].ToInt(),
                CodigoFiscalPrecificacao = selecionados[2].ToInt(),
            }, precificacaoVeiculoModulo);
            return retorno;

        }

        /// <summary>
        /// Busca na tabela VEI_VEICULO a data de fim da reserva caso ela seja maior que 1 (ano), nesse caso é retornada essa data, caso contrário a data atual é retornada
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private DateTime GetDtaFimReserva(EnvioAnaliseRequestModel request)
        {

            DateTime DtaInicio = DbContext.ExecuteScalar<DateTime>($@"   SELECT  DTA_FIM_RESERVA
                                                                        FROM    VEI_VEICULO
                                                                        WHERE   EMPRESA = :Empresa
                                                                        AND     VEICULO = :Veiculo", request);
            // A year of 1 or less means the default DateTime came back. It is replaced by the
            // current date and time, which includes the time of day, unlike a stored date.
            if (DtaInicio.Year <= 1)
                DtaInicio = DateTime.Now;

            return DtaInicio;
        }

        #endregion        
    }
}
