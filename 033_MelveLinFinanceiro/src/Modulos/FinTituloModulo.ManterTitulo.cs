/*
 * Reads financial titles (FIN_TITULO rows) and works out what the current user may do with them.
 * ObterTitulo loads one title by its full key. It then runs the result through
 * CalcularValorAtualizado to get an index-adjusted value. Next, CalcularRequisitosValidacaoTitulo
 * collects the user's permission flags and default revendas, and CalcularControleDeAcesso turns
 * those into Inserir/Editar/Excluir flags. StatusTitulo derives a status code from the operation
 * and the balance still owed, and the remaining helpers query or update titles by operation or
 * proposal and password-protect a PDF returned as Base64.
 */
using MelveLin.DTO.Models.Ecommerce;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Spire.Pdf;
using Spire.Pdf.Security;

namespace MelveLin.Financeiro.Modulos
{
    public partial class FinTituloModulo : BaseModulo
    {
        /// <summary>
        /// Returns only the SELECT and FROM part of a title search, with no WHERE or ORDER BY, so
        /// on its own it would list every title that has a matching client and revenda.
        /// </summary>
        private string ObterQueryPesquisaTitulo()
        {
            // The INNER JOINs drop titles whose client or revenda row is missing, while the LEFT
            // JOINs leave description columns null when no lookup row exists. The numeric
            // TituloStatus is what the C# side compares with (int)FinStatusTitulo values, so this
            // CASE must stay in step with that enum. An unknown code yields -1 and 'Status
            // inválido'.
            return @"   SELECT 
                            T.EMPRESA EmpresaId
	                        ,C.CLIENTE ClienteId
	                        ,C.NOME ClienteNome
	                        ,T.TIPO TituloTipo
	                        ,T.TITULO TituloId
	                        ,T.DUPLICATA Duplicata
	                        ,T.VAL_TITULO TituloValor
	                        ,T.OPERACAO OperacaoId
	                        ,CASE T.STATUS
		                        WHEN 'PT' THEN 2
		                        WHEN 'PR' THEN 9
		                        WHEN 'PP' THEN 1
		                        WHEN 'LP' THEN 5
		                        WHEN 'EM' THEN 10
		                        WHEN 'DT' THEN 8
		                        WHEN 'DE' THEN 3
		                        WHEN 'CT' THEN 7
		                        WHEN 'CD' THEN 6
		                        WHEN 'CA' THEN 4
		                        ELSE -1
	                        END TituloStatus
	                        ,CASE T.STATUS
		                        WHEN 'PT' THEN 'Paga Totalmente'
		                        WHEN 'PR' THEN 'Prevista'
		                        WHEN 'PP' THEN 'Paga Parcialmente'
		                        WHEN 'LP' THEN 'Baixa por Lucros e Perdas'
		                        WHEN 'EM' THEN 'Emitida/Pendente'
		                        WHEN 'DT' THEN 'Débito p/ Transferência'
		                        WHEN 'DE' THEN 'Devolvida'
		                        WHEN 'CT' THEN 'Crédito p/ Transferência'
		                        WHEN 'CD' THEN 'Cheque Devolvido'
		                        WHEN 'CA' THEN 'Cancelada'
		                        ELSE 'Status inválido'
	                        END TituloStatusDescricao
	                        ,T.DTA_EMISSAO DataEmissao
	                        ,T.DTA_VENCIMENTO DataVencimento
	                        ,T.PLANO_CONTRATO PlanoContrato
	                        ,T.DEPARTAMENTO DepartamentoId
	                        ,D.NOME DepartamentoDescricao
	                        ,T.ORIGEM OrigemId
	                        ,O.DES_ORIGEM OrigemDescricao
	                        ,T.BANCO BancoId
	                        ,B.DES_BANCO BancoDescricao
	                        ,T.REVENDA RevendaId
	                        ,R.NOME_FANTASIA RevendaDescricao
	                        ,T.LOCALIZACAO LocalizacaoId
	                        ,L.DES_LOCALIZACAO LocalizacaoDescricao
	                        ,T.USUARIO UsuarioId
	                        ,U.NOME UsuarioDescricao
	                        ,C.GRUPO_CLIENTE GrupoClienteId
	                        ,GC.DES_GRUPO_CLIENTE GrupoClienteDescricao
	                        ,T.HISTORICO Historico
                        FROM FIN_TITULO T
	                        INNER JOIN FAT_CLIENTE C ON C.CLIENTE = T.CLIENTE
	                        INNER JOIN GER_REVENDA R ON R.EMPRESA = T.EMPRESA AND R.REVENDA = T.REVENDA
	                        LEFT JOIN GER_DEPARTAMENTO D ON D.EMPRESA = T.EMPRESA AND D.REVENDA = T.REVENDA AND D.DEPARTAMENTO = T.DEPARTAMENTO
	                        LEFT JOIN FIN_ORIGEM O ON O.EMPRESA = T.EMPRESA AND O.REVENDA = T.REVENDA AND O.ORIGEM = T.ORIGEM
	                        LEFT JOIN FIN_BANCO B ON B.EMPRESA = T.EMPRESA AND B.REVENDA = T.REVENDA AND B.BANCO = T.BANCO
	                        LEFT JOIN FIN_LOCALIZACAO L ON L.LOCALIZACAO = T.LOCALIZACAO
	                        LEFT JOIN GER_USUARIO U ON U.USUARIO = T.USUARIO
	                        LEFT JOIN FAT_GRUPO_CLIENTE GC ON GC.GRUPO_CLIENTE = C.GRUPO_CLIENTE
                    ";
        }
        /// <summary>
        /// Loads the single title matching the request's full key (tipo, empresa, revenda, cliente,
        /// titulo, duplicata), then adds the updated value and the access flags for
        /// request.UsuarioLogado.
        /// </summary>
        public ManterTitulo ObterTitulo(PesquisaManterTitulo request)
        {
            // SaldoDevedor subtracts all payments on the same key from VAL_TITULO, and COALESCE
            // makes an unpaid title owe its full value: 1000 with payments of 300 and 200 gives
            // 500. IssRetidoNotaFiscal takes the largest ISS withheld among non-cancelled ('C')
            // invoice headers of the same operation. TituloValorAtualizado starts equal to
            // VAL_TITULO and is replaced only when an index update succeeds.
            string query = @" SELECT
	                            T.EMPRESA EmpresaId
	                            ,C.NOME ClienteNome
	                            ,T.CLIENTE ClienteId
	                            ,T.REVENDA RevendaId
	                            ,R.NOME_FANTASIA RevendaDescricao
	                            ,T.TITULO TituloId
	                            ,T.DUPLICATA Duplicata
	                            ,CASE T.STATUS
	                                WHEN 'PT' THEN 2
	                                WHEN 'PR' THEN 9
	                                WHEN 'PP' THEN 1
	                                WHEN 'LP' THEN 5
	                                WHEN 'EM' THEN 10
	                                WHEN 'DT' THEN 8
	                                WHEN 'DE' THEN 3
	                                WHEN 'CT' THEN 7
	                                WHEN 'CD' THEN 6
	                                WHEN 'CA' THEN 4
	                                ELSE -1
	                            END TituloStatus
	                            ,CASE T.STATUS
	                                WHEN 'PT' THEN 'Paga Totalmente'
	                                WHEN 'PR' THEN 'Prevista'
	                                WHEN 'PP' THEN 'Paga Parcialmente'
	                                WHEN 'LP' THEN 'Baixa por Lucros e Perdas'
	                                WHEN 'EM' THEN 'Emitida/Pendente'
	                                WHEN 'DT' THEN 'Débito p/ Transferência'
	                                WHEN 'DE' THEN 'Devolvida'
	                                WHEN 'CT' THEN 'Crédito p/ Transferência'
	                                WHEN 'CD' THEN 'Cheque Devolvido'
	                                WHEN 'CA' THEN 'Cancelada'
	                                ELSE 'Status inválido'
	                            END TituloStatusDescricao
	                            ,T.DEPARTAMENTO DepartamentoId
                                ,D.NOME DepartamentoDescricao
	                            ,T.BANCO BancoId
                                ,B.DES_BANCO BancoDescricao
	                            ,T.USUARIO UsuarioId
                                ,U.NOME UsuarioDescricao
	                            ,T.OPERACAO OperacaoId
	                            ,T.ORIGEM OrigemId
                                ,O.DES_ORIGEM OrigemDescricao
	                            ,T.DTA_CONTABIL DataContabil
	                            ,T.DTA_EMISSAO DataEmissao
	                            ,T.DTA_VENCIMENTO DataVencimento
	                            ,T.NOSSONUMERO NossoNumero
	                            ,T.DV_NOSSO_NUMERO NossoNumeroDV
	                            ,T.VAL_TITULO TituloValor
	                            ,T.HISTORICO Historico
	                            ,T.TIPO_COBRANCA TipoCobranca
	                            ,T.ENVIADO ControleBancario
	                            ,T.TIPO TituloTipo
	                            ,T.BASE_Pcc PccBaseImposto
	                            ,T.AUTORIZACAO TituloAutorizado
	                            ,T.PREVISAO Previsao
	                            ,T.VAL_TITULO TituloValorAtualizado
	                            ,T.DTA_CANCELAMENTO DataCancelamento
	                            ,T.USUARIO_OPERACAO UsuarioCancelamentoId
	                            ,T.DDA DDA
	                            ,T.AUTORIZA_PAGAMENTO TituloPagamentoAutorizado
	                            ,T.TAXA_COBRANCA TaxaCobrancaBancaria
	                            ,T.ENVIADO_SERASA RemessaSerasa
	                            ,T.ENVIADO_SERASA_PEFIN RemessaPefin
	                            ,(	SELECT MAX( FMC.VAL_ISS_RETIDO ) 
		                            FROM FAT_MOVIMENTO_CAPA FMC 
		                            WHERE FMC.EMPRESA = T.EMPRESA
			                            AND FMC.REVENDA = T.REVENDA
			                            AND FMC.OPERACAO = T.OPERACAO
			                            AND FMC.STATUS <> 'C' ) IssRetidoNotaFiscal
	                            ,T.VAL_OUTRAS_DESPESAS_TITULO TituloOutrasDespesas
	                            ,T.VAL_TITULO - (
		                            SELECT COALESCE( SUM( P.VAL_PAGAMENTO ), 0 ) 
		                            FROM FIN_TITULO_PAGAMENTO P
		                            WHERE P.TIPO = T.TIPO
			                            AND P.EMPRESA = T.EMPRESA
			                            AND P.REVENDA = T.REVENDA
			                            AND P.CLIENTE = T.CLIENTE
			                            AND P.TITULO = T.TITULO
			                            AND P.DUPLICATA = T.DUPLICATA )	SaldoDevedor
	                            ,T.ACEITE TituloAceite
	                            ,T.PROCESSO TituloProcesso
	                            ,T.VAL_BASE_PISCOFINS_ST BasePisCofinsSt
	                            ,T.VAL_PIS_ST ValorPisSt
	                            ,T.VAL_COFINS_ST ValorCofinsSt
	                            ,T.VAL_BASE_CSLL ValorBaseCsll
	                            ,T.VAL_CSLL ValorCsll
	                            ,T.VAL_PECAS ValorPecasPcc
	                            ,T.VAL_SERVICOS ValorServicosPcc
	                            ,T.CONTATO_SERVIU_BASE_PCC ContatoBasePcc
	                            ,T.NRO_PAC NumeroPac
                                ,T.INDICE IndiceId
                                ,T.TIPO_INDICE IndiceTipo
                                ,T.VAL_PAGTO_NG ValorPrincipal
                                ,T.VAL_SEGURO_NG Seguro
                                ,T.VAL_JUROS_NG Juros
                                ,T.VAL_MULTA_NG Multa
                                ,T.VAL_N_JUDICIAL_NG NotificacaoJudicial
                                ,T.VAL_T_CARTORIO_NG TaxasCartorio
                                ,T.VAL_SPC_NG Spc
                                ,T.VAL_SERASA_NG Serasa
                                ,T.VAL_GRAVAME_NG Gravame
                                ,T.VAL_TXBANCO_NG TaxasBanco
                                ,T.VAL_DESCONTO_NG Desconto
                            FROM FIN_TITULO T
	                            INNER JOIN FAT_CLIENTE C ON C.CLIENTE = T.CLIENTE
	                            INNER JOIN GER_REVENDA R ON R.EMPRESA = T.EMPRESA AND R.REVENDA = T.REVENDA
                                LEFT JOIN GER_DEPARTAMENTO D ON D.EMPRESA = T.EMPRESA AND D.REVENDA = T.REVENDA AND D.DEPARTAMENTO = T.DEPARTAMENTO
                                LEFT JOIN FIN_ORIGEM O ON O.EMPRESA = T.EMPRESA AND O.REVENDA = T.REVENDA AND O.ORIGEM = T.ORIGEM
    	                        LEFT JOIN FIN_BANCO B ON B.EMPRESA = T.EMPRESA AND B.REVENDA = T.REVENDA AND B.BANCO = T.BANCO
                                LEFT JOIN GER_USUARIO U ON U.USUARIO = T.USUARIO
                            WHERE T.TIPO = :TituloTipo
	                            AND T.EMPRESA = :Empresa
	                            AND T.REVENDA = :Revenda
	                            AND T.CLIENTE = :Cliente
	                            AND T.TITULO = :Titulo
	                            AND T.DUPLICATA = :Duplicata ";
            // The :TituloTipo, :Empresa, :Revenda, :Cliente, :Titulo and :Duplicata placeholders
            // are filled from same-named members of the request object.
            ManterTitulo daoResult = DbContext.Obter<ManterTitulo>(query, request);
            daoResult = CalcularValorAtualizado(daoResult);
            // Permissions are gathered after the value update because CalcularControleDeAcesso
            // reads TituloStatus, RevendaId, TituloTipo and OperacaoId from the loaded title.
            RequisitosValidacaoTitulo requisitosConsulta = CalcularRequisitosValidacaoTitulo(request.UsuarioLogado);
            daoResult = CalcularControleDeAcesso(daoResult, requisitosConsulta);
            return daoResult;
        }

        /// <summary>
        /// Decides the status code to store for a title. 'BL' operations become 'LP'. A remaining
        /// balance that CompareValues matches to zero (tolerance argument 0.001) becomes 'PT'.
        /// Anything else is 'PP', except the cheque case below.
        /// </summary>
        public string StatusTitulo(FinTituloChaveModel titulo, string operacao, decimal valTitulo, IDbTransaction transaction = null)
        {
            FinTituloPagamentoModulo finTituloPagamentoModulo = new FinTituloPagamentoModulo(DbContext);
            FuncoesGerais funcoesGerais = new FuncoesGerais();

            // Obter os valores necessários
            decimal saldoAPagar = finTituloPagamentoModulo.SaldoAPagar(titulo, valTitulo, transaction);
            // Every path assigns a code, so the empty initial value is never returned.
            string status = "";
            // Definir o status com base na operação e outras condições
            if (operacao == "BL")
            {
                // The 'BL' check comes first, so a fully paid title in a 'BL' operation still gets
                // 'LP'.
                status = "LP";
            }
            else if (funcoesGerais.CompareValues((double)saldoAPagar, 0d, 0.001))
            {
                status = "PT";
            }
            else
            {
                status = "PP";
                // For a 'CH' title whose total paid matches the cheque-return value, the status
                // falls back to 'EM' instead of 'PP'. Both amounts are read inside the same
                // transaction as the balance.
                if (titulo.Tipo == "CH")
                {
                    FinDevolucaoChequeModulo dvmc = new FinDevolucaoChequeModulo(DbContext);
                    decimal valDevolucaoCheque = dvmc.ObterValDevolucaoCheque(titulo, transaction);
                    decimal valPago = finTituloPagamentoModulo.ConsultaValorPago(titulo, transaction);
                    if (funcoesGerais.CompareValues((double)valPago, (double)valDevolucaoCheque, 0.001))
                    {
                        status = "EM";
                    }
                }
            }
            return status;
        }
        /// <summary>
        /// Replaces TituloValorAtualizado with the title's value carried forward by its index
        /// through VeiculoCompartilhadoModulo.BuscaValorPresente. The title is returned unchanged
        /// when any precondition fails.
        /// </summary>
        private ManterTitulo CalcularValorAtualizado(ManterTitulo titulo)
        {
            // Nothing is computed for a null title, a zero value, a missing index id or type, or a
            // title whose status equals FinStatusTitulo.PT.
            if (titulo is null
                || titulo.TituloValor == decimal.Zero
                || !titulo.IndiceId.HasValue || string.IsNullOrWhiteSpace(titulo.IndiceTipo)
                || titulo.TituloStatus == (int)FinStatusTitulo.PT)
            {
                return titulo;
            }
            // By default the period runs from the due date to the current UTC time, so only titles
            // already past due are adjusted.
            DateTime dataInicio = titulo.DataVencimento;
            DateTime dataFim = DateTime.UtcNow;
            // For index type 'E' the period runs from the emission date to the due date, or to now
            // if the due date has already passed.
            if (titulo.IndiceTipo == "E")
            {
                dataInicio = titulo.DataEmissao;
                dataFim = titulo.DataVencimento < DateTime.Now ? DateTime.Now : titulo.DataVencimento;
            }
            VeiculoCompartilhadoModulo veiculoCompartilhadoModulo = new(DbContext);
            double valAtualizado = veiculoCompartilhadoModulo.BuscaValorPresente(Convert.ToInt32(titulo.EmpresaId), (int)titulo.IndiceId!, Convert.ToDouble(titulo.TituloValor), dataInicio, dataFim);
            // A negative result or a reversed period leaves the SQL value in place. For example, a
            // non-'E' title due ten days from now has dataInicio after dataFim, so
            // TituloValorAtualizado stays equal to TituloValor.
            if (valAtualizado >= 0 && dataFim >= dataInicio)
            {
                // The double result is rounded with Arredonda(2) before converting to decimal.
                titulo.TituloValorAtualizado = Convert.ToDecimal(valAtualizado.Arredonda(2));
            }
            return titulo;
        }

        /// <summary>
        /// Looks up each permission number for the user once, along with the default
        /// empresa/revenda list, so that CalcularControleDeAcesso can decide everything from this
        /// object. The only further query it makes is ExisteTituloDeOrigem.
        /// </summary>
        private RequisitosValidacaoTitulo CalcularRequisitosValidacaoTitulo(int usuarioLogado)
        {
            return new RequisitosValidacaoTitulo()
            {
                Permissao116 = funcoesGerais.PermissaoFuncao(usuarioLogado, 116),
                Permissao117 = funcoesGerais.PermissaoFuncao(usuarioLogado, 117),
                Permissao138 = funcoesGerais.PermissaoFuncao(usuarioLogado, 138),
                Permissao405 = funcoesGerais.PermissaoFuncao(usuarioLogado, 405),
                Permissao406 = funcoesGerais.PermissaoFuncao(usuarioLogado, 406),
                Permissao454 = funcoesGerais.PermissaoFuncao(usuarioLogado, 454),
                EmpresaRevandaPadrao = ObterEmpresaRevandaPadrao(usuarioLogado),
            };
        }
        /// <summary>
        /// Lists the empresa/revenda pairs flagged PADRAO = 'S' for the user.
        /// </summary>
        private List<EmpresaRevenda> ObterEmpresaRevandaPadrao(long usuarioLogado)
        {
            string mainQuery = "SELECT U.EMPRESA Empresa, U.REVENDA Revenda FROM GER_USUARIO_REVENDA U WHERE U.PADRAO = 'S' AND U.USUARIO = :UsuarioLogado";
            return DbContext.ObterLista<EmpresaRevenda>(mainQuery, new { UsuarioLogado = usuarioLogado }, null);
        }

        /// <summary>
        /// Sets the Inserir, Editar and Excluir flags on any PermissaoTitulo-derived object and
        /// returns that same instance.
        /// </summary>
        private TInOut CalcularControleDeAcesso<TInOut>(TInOut titulo, RequisitosValidacaoTitulo requisitos) where TInOut : PermissaoTitulo
        {
            // All three flags start false, so every early return below means no access for
            // whatever has not yet been granted.
            titulo.Inserir = false;
            titulo.Editar = false;
            titulo.Excluir = false;
            // Without permission 117 the user gets no rights on any title.
            if (!requisitos.Permissao117)
            {
                return titulo;
            }
            // The revenda gate passes in three cases: no default list at all, the title's revenda
            // is among the defaults, or it is not among them but the user has permission 116. The
            // comparison uses only Revenda, not Empresa.
            bool revendaPadraoSemInformacao = requisitos.EmpresaRevandaPadrao == null;
            bool revendaPadrao = requisitos.EmpresaRevandaPadrao?.Exists(item => item.Revenda == titulo.RevendaId) ?? false;
            bool revendaSemPermissao = requisitos.EmpresaRevandaPadrao is not null && !requisitos.EmpresaRevandaPadrao.Exists(item => item.Revenda == titulo.RevendaId) && requisitos.Permissao116;
            if (!(revendaPadraoSemInformacao || revendaPadrao || revendaSemPermissao))
            {
                return titulo;
            }
            // Holding permission 138 only counts while the title's status equals
            // FinStatusTitulo.EM.
            bool permissaoBaixarTitulo = requisitos.Permissao138 && titulo.TituloStatus == (int)FinStatusTitulo.EM;
            // Only 'CR' and 'CP' titles can get Inserir, through permission 405 or 406
            // respectively, or through the 138/EM rule above. Other types keep Inserir false.
            if (titulo.TituloTipo == "CR")
            {
                titulo.Inserir = requisitos.Permissao405 || permissaoBaixarTitulo;
            }
            if (titulo.TituloTipo == "CP")
            {
                titulo.Inserir = requisitos.Permissao406 || permissaoBaixarTitulo;
            }
            // Editing and deleting require the 138/EM condition, so for example a 'CR' title with
            // status 'PT' may at most allow Inserir.
            if (!permissaoBaixarTitulo)
            {
                return titulo;
            }
            // Permission 454 allows edit and delete even when the title's operation has an
            // originating record. Without it, both are allowed only when ExisteTituloDeOrigem
            // finds none.
            bool podeAlterarOuExcluir = requisitos.Permissao454 || !ExisteTituloDeOrigem(titulo);
            titulo.Editar = podeAlterarOuExcluir;
            titulo.Excluir = podeAlterarOuExcluir;
            return titulo;
        }

        /// <summary>
        /// Checks whether the title's operation appears in a non-cancelled invoice header or in
        /// FIN_TITULO_ORIGEM for the same empresa and revenda. Because both branches select the
        /// fixed operation value, the UNION leaves at most one row, so the count is 0 or 1.
        /// </summary>
        private bool ExisteTituloDeOrigem<TInOut>(TInOut titulo) where TInOut : PermissaoTitulo
        {
            string queryExisteTituloOrigem = @"    SELECT COUNT(*)
                            FROM (	SELECT FMC.OPERACAO
		                            FROM FAT_MOVIMENTO_CAPA FMC
		                            WHERE FMC.EMPRESA = :EmpresaId
		                                AND FMC.REVENDA = :RevendaId
		                                AND FMC.OPERACAO = :OperacaoId
		                                AND FMC.STATUS <> 'C'
		                            UNION
		                            SELECT FTO.OPERACAO
		                            FROM FIN_TITULO_ORIGEM FTO
		                            WHERE FTO.EMPRESA = :EmpresaId
		                                AND FTO.REVENDA = :RevendaId
		                                AND FTO.OPERACAO = :OperacaoId
	                            ) X ";
            // :EmpresaId, :RevendaId and :OperacaoId are bound from the title's own properties.
            return DbContext.ExecuteScalar<long>(queryExisteTituloOrigem, titulo) > 0;
        }
        /// <summary>
        /// True when the operation has at least one 'CP' title with status 'PT' in the given
        /// empresa and revenda. It runs inside the caller's transaction when one is passed.
        /// </summary>
        public bool ExisteTituloOperacao(int empresa, int revenda, long operacao, IDbTransaction transaction = null)
        {
            string query = @"SELECT COUNT(*)
                            FROM FIN_TITULO
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND STATUS = 'PT'
                             AND TIPO = 'CP'
                             AND OPERACAO = :operacao";
            var count = DbContext.ExecuteScalar<long>(query, new { empresa, revenda, operacao }, transaction);
            return count > 0;
        }
        /// <summary>
        /// Clears PROPOSTA only on 'CR' titles with status 'CA' linked to the proposal, and leaves
        /// titles in any other status linked. It runs inside the caller's transaction when one is
        /// passed.
        /// </summary>
        public void RetirarVinculoTitulosCancelados(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            string query = @"UPDATE FIN_TITULO
                                  SET PROPOSTA = NULL
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda
                                  AND PROPOSTA = :proposta
                                  AND TIPO = 'CR'
                                  AND STATUS = 'CA'";
            this.DbContext.Execute(query, new { empresa, revenda, proposta }, transaction);
        }
        
        /// <summary>
        /// Loads the PDF bytes with Spire.Pdf, encrypts them with senha as the opening password,
        /// and returns the encrypted file as a Base64 string.
        /// </summary>
        public string ProtegePdfComSenha(byte[] arquivoPdf, string senha)
        {
            PdfDocument doc = new PdfDocument();
            doc.LoadFromBytes(arquivoPdf);

            // AES-256 is used, and AllowAll keeps every document privilege enabled once the file
            // is opened.
            PdfPasswordSecurityPolicy passwordSecurityPolicy = new PdfPasswordSecurityPolicy(senha, "");
            passwordSecurityPolicy.EncryptionAlgorithm = PdfEncryptionAlgorithm.AES_256;
            passwordSecurityPolicy.DocumentPrivilege = PdfDocumentPrivilege.AllowAll;
            PdfSecurityPolicy encrypt = passwordSecurityPolicy;
            doc.Encrypt(encrypt);

            using (var stream = new MemoryStream())
            {
                doc.SaveToStream(stream);
                // The document is disposed after it has been written to the memory stream, and the
                // stream still holds the bytes for ToArray.
                doc.Dispose();
                return Convert.ToBase64String(stream.ToArray());
            }
        }
    }
}
