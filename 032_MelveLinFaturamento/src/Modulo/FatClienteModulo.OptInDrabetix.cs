using System.Data;
using System.Data.Common;
using System.Text;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Parcerias.DrabetixServiceTablet;
using MelveLin.DTO.Requests.Financeiro.Connect;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using static MelveLin.Utils.CNPComponentes.CNPUtils;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Classe de Acesso ao Banco de Dados da tabela FAT_CLIENTE.
    /// </summary>
    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// Retorna o numero do documento do cliente com 11 (FIS) ou 14 (JUR) caracteres preenchido com zeros a esquerda.
        /// </summary>
        /// <param name="CodigoCliente">Codigo do Cliente</param>
        /// <returns>Documento do cliente.</returns>
        public string ObterCpfCnpj(int CodigoCliente)
        {
            // For legal entities (J) the CGC column is returned, and for any other FISJUR value
            // the CPF is cast to text; digits that lose their leading zeros there are padded again
            // below.
            var sql = @"SELECT FC.FISJUR AS FisJur,
                       CASE 
                            WHEN FC.FISJUR = 'J' THEN FPJ.CGC
                                ELSE    
                                    CAST(FPF.CPF AS VARCHAR(11))
                            END CpfCnpj
                        FROM FAT_CLIENTE FC
                            LEFT JOIN FAT_PESSOA_FISICA FPF ON FPF.CLIENTE = FC.CLIENTE
                            LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON FPJ.CLIENTE = FC.CLIENTE 
                                WHERE FC.CLIENTE = :CodigoCliente";

            // The padding below expects a row with a document; the behaviour for a missing
            // customer or a null document depends on Obter.
            var CliCpfCnpj = DbContext.Obter<CpfCnpjFisJurModel>(sql, new { CodigoCliente });

            if (CliCpfCnpj.FisJur == "J")
            {
                // A CNPJ is padded to 14 digits and a CPF to 11; for example, CPF 1234567890
                // becomes "01234567890".
                return CliCpfCnpj.CpfCnpj.PadLeft(14, '0');
            }
            else
            {
                return CliCpfCnpj.CpfCnpj.PadLeft(11, '0');
            }
        }

        /// <summary>
        /// Atualiza OptIn do cliente
        /// </summary>
        /// <param name="parametros"></param>
        /// <returns>Retorno de sucesso da atualização</returns>
        public bool AtualizaOptInCliente(AtualizaOptInModel parametros)
        {
            // An unknown customer raises an exception instead of returning false.
            if (!ExisteCliente(parametros.CodigoCliente))
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Cliente não encontrado.");
            }

            // Only the literal 'S' or 'N' is placed in the text; the customer code is still bound
            // as a parameter.
            var query = $@"
                            UPDATE FAT_CLIENTE
                            SET ACEITA_CONTATADO = '{(parametros.OptIn ? 'S' : 'N')}'
                            WHERE CLIENTE = :CodigoCliente
                            ";
            DbContext.Execute(query, new { parametros.CodigoCliente });
            // The result is true even when the UPDATE changed no row.
            return true;
        }

        /// <summary>
        /// Retorna a politica de preços do cliente a partir de seu código.
        /// </summary>
        /// <param name="pCliente">Codigo do Cliente.</param>
        /// <param name="transaction">Transacão Utilizada.</param>
        /// <returns>Politica de Preço do Cliente.</returns>
        public int? ObterPoliticaPreco(int pCliente, IDbTransaction transaction = null)
        {
            var query = "Select POLITICA_PRECO From FAT_CLIENTE Where CLIENTE = :Cliente";
            return DbContext.ObterScalar<int?>(query, new { Cliente = pCliente }, transaction);
        }

        /// <summary>
        /// Obter resultado da existencia do cliente.
        /// </summary>
        /// <param name="pCliente">Codigo do cliente.</param>
        /// <param name="transaction">Transacao Utilizada.</param>
        /// <returns>Retorna true se o cliente existe.</returns>
        public bool ExisteRegistro(int pCliente, IDbTransaction transaction = null)
        {
            return ExisteRegistro("FAT_CLIENTE", "CLIENTE = :Cliente", new { Cliente = pCliente }, transaction);
        }

        /// <summary>
        /// Método responsável verificar se existem notas ligadas a este cliente
        /// </summary>
        /// <param name="pCliente"></param>
        /// <returns>Retorna true se o cliente existe em notas.</returns>
        public bool ObterNotasCliente(int pCliente)
        {
            // Oracle and SQL Server need different syntax to limit the result to one row.
            var tiposql = DbContext.IsOracle() ? Infra.Enum.TipoBanco.Oracle : Infra.Enum.TipoBanco.SqlServer;
            var query = "";
            if (tiposql == Infra.Enum.TipoBanco.Oracle)
            {
                query = $@"select FMC.EMPRESA, FTI.EMPRESA              
                        from FIN_TITULO FTI, FAT_MOVIMENTO_CAPA FMC
                        where FTI.CLIENTE = :Cliente
                        and FMC.CLIENTE = FTI.CLIENTE
                        and ROWNUM <= 1";
            }
            else
            {
                // SQL Server variant of the Oracle query above; TOP 1 plays the role of ROWNUM <=
                // 1, so at most one row comes back and only its first column is read.
                query = $@"select TOP 1 FMC.EMPRESA, FTI.EMPRESA      
                  from FIN_TITULO FTI, FAT_MOVIMENTO_CAPA FMC
                  where FTI.CLIENTE = :Cliente  
                  and FMC.CLIENTE = FTI.CLIENTE";
            }

            // The result is true only when the first selected column, FMC.EMPRESA, equals 1; when
            // there is no row the scalar falls back to the default for int, so the method returns
            // false.
            return DbContext.ObterScalar<int>(query, new { Cliente = pCliente }) == 1;
        }

        /// <summary>
        /// Método responsável por atualizar os dados de um cliente da drabetix dealer.
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="cliente">Instancia do cliente.</param>
        /// <param name="transaction">Transação Utilizada.</param>
        public void AtualizaClienteDrabetixDealer(int empresa, int revenda, ClienteManterDadosModel cliente, IDbTransaction transaction = null)
        {
            int? iDDDCelular = null;
            long? iCelular = null;
            var query = @"
                            UPDATE 
                                FAT_CLIENTE
                            SET
                                CLIENTE = :CodigoCliente
                            ";

            if (!string.IsNullOrEmpty(cliente.DDDCelular))
            {
                // COALESCE keeps a number already stored and fills only an empty column; the same
                // applies to the mobile and e-mail updates below.
                query += ",DDD_CELULAR = COALESCE(DDD_CELULAR, :DDDCelular)";
                // A DDD that is not numeric makes int.Parse throw before any update runs.
                iDDDCelular = int.Parse(cliente.DDDCelular);
            }

            if (!string.IsNullOrEmpty(cliente.Celular))
            {
                query += ",CELULAR = COALESCE(CELULAR, :Celular)";
                // The number is parsed as long because a mobile number with nine or more digits
                // does not always fit in an int.
                iCelular = long.Parse(cliente.Celular);
            }

            if (!string.IsNullOrEmpty(cliente.Email))
            {
                query += ",E_MAIL_CASA = COALESCE(E_MAIL_CASA, :Email)";
            }

            // The customer is updated only when its origin company and dealer match as well, so a
            // mismatched pair changes no row and raises no error.
            query += @" WHERE 
                                    EMPRESA_ORIGEM = :Empresa
                                AND REVENDA_ORIGEM = :Revenda
                                AND CLIENTE        = :CodigoCliente";

            DbContext.Execute(
                query, 
                new { Empresa = empresa, Revenda = revenda, CodigoCliente = cliente.CodigoCliente, DDDCelular = iDDDCelular, Celular = iCelular, Email = cliente.Email }, 
                transaction
            );
        }

        /// <summary>
        /// Method that handles the updating of the "News" and "Finance" OPT-in of a client.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="idCliente"></param>
        /// <param name="lead"></param>
        public void AtualizaOptInDrabetix(int empresa, int revenda, int idCliente, CustomerLeadItemModel lead)
        {
            var query = @"
                            UPDATE 
                                FAT_CLIENTE
                            SET
                                CLIENTE = :idCliente
                            ";

            // A null flag leaves the column unchanged; 1 stores '1' and any other value stores
            // '0'.
            if (lead.OPT_IN_AD_NEWS.HasValue)
            {
                if (lead.OPT_IN_AD_NEWS.Value == 1)
                {
                    query += ",NIS_OPT_IN_AD_NEWS = '1'";
                }
                else
                {
                    query += ",NIS_OPT_IN_AD_NEWS = '0'";
                }
            }

            if (lead.OPT_IN_FINANCE.HasValue)
            {
                if (lead.OPT_IN_FINANCE.Value == 1)
                {
                    query += ",NIS_OPT_IN_FINANCE = '1'";
                }
                else
                {
                    query += ",NIS_OPT_IN_FINANCE = '0'";
                }
            }

            if (lead.OPT_IN_DISCLAIMER_AD_NEWS != null)
            {
                query += ",NIS_OPT_IN_DISCLAIMER_AD_NEWS = :optInNews";
            }

            if (lead.OPT_IN_DISCLAIMER_FINANCE != null)
            {
                query += ",NIS_OPT_IN_DISCLAIMER_FINANCE = :optInFinance";
            }

            query += @" WHERE 
                                    EMPRESA_ORIGEM = :empresa
                                AND REVENDA_ORIGEM = :revenda
                                AND CLIENTE        = :idCliente";

            DbContext.Execute(
                query,
                new { empresa, revenda, idCliente, optInNews = lead.OPT_IN_DISCLAIMER_AD_NEWS, optInFinance = lead.OPT_IN_DISCLAIMER_FINANCE }
            );
        }

        /// <summary>
        /// Atualiza a data de confirmação do cliente.
        /// </summary>
        /// <param name="pCliente">Codigo do cliente.</param>
        /// <param name="transaction">Transação Utilizada.</param>
        public void AtualizaDtaConfirmacao(int pCliente, IDbTransaction transaction = null)
        {
            // The date is placed in the SQL as a literal built for the current database type, not
            // as a bound parameter, and it comes from the application server clock.
            var query = "Update FAT_CLIENTE Set DTA_CONFIRMACAO = " + DataPSql(DateTime.Now, DbContext.IsOracle()) + " Where CLIENTE = :Cliente";
            DbContext.Execute(query, new { Cliente = pCliente }, transaction);
        }

        /// <summary>
        /// Método responsável por buscar um cliente simples com múltiplas opções de filtro.
        /// </summary>
        /// <param name="pBuscaFatClienteConcorrente">Busca os clientes concorrentes pela tabela FAT_CLIENTE.</param>
        /// <returns>Lista do Cliente.</returns>
        public List<FatClienteSimplesModel> ObterClienteSimplesConcorrente(bool pBuscaFatClienteConcorrente = false)
        {
            // The open parenthesis is closed in the final append, so the optional OR applies only
            // to the competitor flag and not to the INATIVO_CONSULTAS filter.
            var query =
                "Select FC.CLIENTE Cliente, FC.NOME Nome From FAT_CLIENTE FC Where (FC.CLIENTE_CONCORRENTE = 'S'";

            if (pBuscaFatClienteConcorrente)
            {
                // An explicit CLIENTE_CONCORRENTE value takes precedence; the
                // FAT_CLIENTE_CONCORRENTE link is checked only when the flag is null.
                query +=
                    " or (FC.CLIENTE_CONCORRENTE is null and exists (" +
                    MontaSQLTop(@"1 from FAT_CLIENTE_CONCORRENTE FCC Where FCC.CLIENTE_CONCORRENTE = FC.CLIENTE", DbContext.IsOracle()) + "))";
            }

            query +=
                ") and (INATIVO_CONSULTAS = 'N' or INATIVO_CONSULTAS is null)";

            return DbContext.ObterLista<FatClienteSimplesModel>(query);
        }

        public char? GetBloqueioCredito(int cliente, bool comZero = true)
        {
            var query = @"select BLOQUEIO_CREDITO from FAT_CLIENTE 
                   where CLIENTE = :cliente ";

            // When comZero is true the key is sent as text with a leading "0", so customer 123 is
            // sent as "0123"; when false it is sent as "123" without padding.
            return DbContext.ExecuteScalar<char?>(query, new { cliente = (comZero == true ? "0" : "") + cliente.ToString() });
        }

        /// <summary>
        /// Atualiza a data de envio do cliente para o crm.
        /// </summary>
        /// <param name="cliente">Cliente</param>
        /// <param name="transaction">Transação Utilizada.</param>
        public void AtualizaDataEnvioCrmScania(int cliente, IDbTransaction transaction = null)
        {
            var guidDate = DateTime.Now;
            string query = string.Empty;

            query = $@"update FAT_CLIENTE set 
                                    DTA_ENVIO_SCANIA = :dataAtual
                                where CLIENTE = :cliente";
            DbContext.Execute(query, new { cliente, dataAtual = guidDate }, transaction);
        }

        /// <summary>
        /// Monta a seleção dos clientes da empresa e revenda informadas.
        /// </summary>
        /// <param name="pFiltro">Filtro com empresa, revenda e selecionados.</param>
        /// <param name="mutiplaEscolha">Permite múltipla escolha.</param>
        public SelRegistro SelRegistroReservaVeiculoCliente(SelRegistroReservaVeiculoClienteRequest pFiltro, bool mutiplaEscolha = false)
        {
            // The company and dealer codes are placed directly in the SQL text, and the order by
            // CLIENTE fixes the order of the list.
            SelRegistro selRegistro = new SelRegistro
            {
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fChaveTipoString = false,
                Colunas = new string[] { "Código", "Nome" },
                fCommandText = $@"SELECT FC.CLIENTE, FC.NOME FROM FAT_CLIENTE FC WHERE FC.EMPRESA_ORIGEM = {pFiltro.Empresa}
                                            AND FC.REVENDA_ORIGEM = {pFiltro.Revenda}
                                        order by FC.CLIENTE",
                fIndice = 0,
                fMultiplaEscolha = mutiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
                fCampoChave = "Código",
                fCampoDescricao = "Nome"
            };

            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Busca os dados de um cliente para ser utilizado em um pedido de máquininha.
        /// </summary>
        /// <param name="cliente">Código do cliente.</param>
        /// <param name="contato">Código do contato.</param>
        /// <param name="transaction">Transação utilizada.</param>
        /// <returns>Dados para serem usados em Output Pedido.</returns>
        public ClienteCriaPedidoMaquininhaConnectModel BuscaDadosClienteConnect(int cliente, long contato, DbTransaction transaction = null)
        {
            var query = @"SELECT CLIENTE AS Id,
                               NOME AS Nome,
                               COALESCE (E_MAIL_TRABALHO, E_MAIL_CASA) Email,
                               DTA_CADASTRO AS CriadoEm
                          FROM FAT_CLIENTE
                         WHERE CLIENTE = :cliente";

            var clienteRetornado = DbContext.Obter<ClienteCriaPedidoMaquininhaConnectModel>(query, new { cliente }, transaction);

            // The contact code is put ahead of the name, so the 64-character limit applies to the
            // whole string and a long name loses its end.
            clienteRetornado.Nome = $"Contato: {contato} - Cliente: {clienteRetornado.Nome}";
            if (clienteRetornado.Nome.Length > 64)
            {
                clienteRetornado.Nome = clienteRetornado.Nome.Substring(0, 64);
            }

            return clienteRetornado;
        }

        public PhonesModel BuscaTelefoneClienteConnect(int cliente)
        {
            // With CONCAT, a null part adds nothing, so a missing DDD gives only the number and
            // both null give an empty string.
            var query = @"SELECT CONCAT(DDD_TELEFONE, TELEFONE) Residencial,
                               CONCAT(DDD_CELULAR, CELULAR) Celular
                          FROM FAT_CLIENTE 
                         WHERE CLIENTE = :cliente";

            return DbContext.Obter<PhonesModel>(query, new { cliente });
        }

        /// <summary>
        /// Retorna o registro de pessoa politicamente exposta pelo FAT_PESSOA_POLITICAMENTE_EXPOSTA buscando pelo código de cliente.
        /// </summary>
        /// <param name="cliente">Codigo do Cliente.</param>
        /// <param name="transaction">Transacao Utilizada</param>
        /// <returns>Pessoa politicamente exposta.</returns>
        public FatPessoaPoliticamenteExpostaModel ObterRegistroFatPessoaPoliticamenteExposta(int cliente, IDbTransaction transaction = null)
        {
            var query = @" SELECT FC.PESSOA_POLITICAMENTE_EXPOSTA PessoaPoliticamenteExposta 
                          FROM FAT_CLIENTE FC 
                          WHERE FC.CLIENTE  = :cliente";

            return DbContext.Obter<FatPessoaPoliticamenteExpostaModel>(query, new { cliente }, transaction);
        }

        /// <summary>
        /// Monta a seleção das administradoras cadastradas.
        /// </summary>
        /// <returns>Seleção das administradoras.</returns>
        public SelRegistro SelRegistroAdministradora(SelRegistroAdministradoraRequest pFiltro)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Código";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ", ";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fCommandText =
                    @"select f.cliente CLIENTE, c.nome NOME
                                        from fat_financeira f, fat_cliente c
                                       where f.cliente = c.cliente";
            selRegistro.Colunas = new string[] { "Código", "Descrição" };
            selRegistro.fIndice = 0;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();

            return selRegistro;
        }

        public SQLPaginacaoResultado<FatClientePaginadoResultado> SelFatClientesPaginado(SQLPaginacaoRequest<FatClientePaginadoFiltro, FatClientePaginadoDadosAdicionais> request)
        {
            // Without a name there is no WHERE clause and every customer is paged; with one, the
            // name must match exactly.
            var cmdTxtBuilder = new StringBuilder(new string(" SELECT CLIENTE, NOME FROM FAT_CLIENTE "));

            if (!String.IsNullOrEmpty(request?.DadosAdicionais?.Nome))
            {
                cmdTxtBuilder.Append(" WHERE NOME = :Nome ");
            }

            return new SQLPaginacao().SQLPaginationExecute<FatClientePaginadoFiltro, FatClientePaginadoDadosAdicionais, FatClientePaginadoResultado>(
                    request: request,
                    commandText: cmdTxtBuilder.ToString(),
                    temParametrosCommandText: !String.IsNullOrEmpty(request?.DadosAdicionais?.Nome),
                    campoOrdenacao: "CLIENTE, NOME",
                    pCountEmQuery: false,
                    transaction: null
            );
        }
    }
}
