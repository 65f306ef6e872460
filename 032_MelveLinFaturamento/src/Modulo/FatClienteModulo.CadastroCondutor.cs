/*
 * Loads and maintains the client registration screen data and the vehicle-driver links stored in
 * OFI_FICHA_PROPRIETARIO_USUARIO. ObterCadastroCliente builds an ObterClienteResult from several
 * sources: the client row, person records, permission checks, segment and profession lists, the
 * resolved driver for a chassis, contact hours, credit situation and last invoice. It then calls
 * AbrePrincipalCondutor to set the principal-driver flags. BuscaCondutor resolves the driver for a
 * client and chassis as the row marked PRINCIPAL = 'S', or as the client itself when none is
 * marked; AlteraPrincipalCondutor and ExcluiCondutor both act on that resolved driver.
 * IncluirClienteCondutor adds non-principal driver rows after checking for duplicates and
 * ownership. Queries written here run through DbContext, except in ExisteCliente, which uses the
 * Conexao singleton.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Models;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// Builds the full screen result for one client; the client must exist, because later steps
        /// write into result.Cliente and read its contact hours and credit block.
        /// </summary>
        public ObterClienteResult ObterCadastroCliente(ObterCadastroClienteRequest request)
        {
            ObterClienteResult result = new ObterClienteResult();

            result.Cliente = this.GetFatCliente(request.Cliente);
            // Stops here with an exception when GetFatCliente finds nothing, so nothing below ever
            // sees a null Cliente.
            if (result.Cliente == null)
            {
                throw new InvalidOperationException("Cliente não existe!");
            }

            // Both person lookups use the same client code; the result may carry either, and only
            // PessoaFisica affects the CPF permission below.
            result.PessoaFisica = this.PessoaFisicaModulo.ObterPessoaFisica(request.Cliente);
            result.PessoaJuridica = this.PessoaJuridicaModulo.ObterPessoaJuridica(request.Cliente);

            // Client editing starts as forbidden and becomes allowed only through the brand check
            // and contact test below.
            result.PermiteAlterarCliente = false;
            if (result.PessoaFisica != null)
            {
                // When the user lacks permission function 540, the CPF flag takes whatever
                // ObterNotasCliente returns; when the user has it, the flag is false. Clients
                // without a PessoaFisica row leave PermiteAlterarCpf at its default.
                if (!FuncoesGerais.PermissaoFuncao(request.Usuario, 540))
                {
                    result.PermiteAlterarCpf = this.ObterNotasCliente(request.Cliente);
                }
                else
                    result.PermiteAlterarCpf = false;
            }

            // The brand of the company/branch pair is matched against the pattern "TOYO|LX"; only
            // for a match and a contact above zero does PermiteAlterarCliente depend on whether
            // that contact already has a proposal.
            if (CNPMarcas.VerificaMarca(GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda), "TOYO|LX"))
            {
                if (request.Contato > 0)
                    result.PermiteAlterarCliente = !this.ContatoPossuiProposta(request.Empresa, request.Revenda, request.Contato.GetValueOrDefault());
            }

            // Editing of general client data depends only on permission function 370,
            // independently of the flags above.
            result.PermiteAlterarDadosCliente = FuncoesGerais.PermissaoFuncao(request.Usuario, 370);

            #region Segmentos Disponiveis

            // The client code is interpolated straight into the text, so it is read as a number;
            // the scalar becomes null when the client has no segment row.
            var sqlSegmento = $" SELECT SEGMENTO Segmento" +
                                         " FROM FAT_CLIENTE_SEGMENTO " +
                                     $" WHERE CLIENTE = {request.Cliente} ";

            result.Cliente.Segmento = base.DbContext.ObterScalar<int?>(sqlSegmento);

            // The full segment list is loaded for every call, whatever segment the client has.
            result.ListaSegmentos = new FatSegmentoModulo().GetFatSegmento();

            #endregion

            #region Profisões Disponiveis

            var sqlProfissao = " SELECT PROFISSAO Profissao," +
                               "       DES_PROFISSAO DesProfissao" +
                               "   FROM FAT_PROFISSAO ";

            // Profession list is read with no parameters and no filter, so every FAT_PROFISSAO row
            // is returned.
            result.ListaProfissao = base.DbContext.ObterLista<ProfissaoItemListaResult>(sqlProfissao, null, null, true);

            #endregion

            // With no chassis given, the subquery matches only driver rows whose CHASSI is null;
            // with one, it compares against the :chassi parameter.
            string filtroChassi = "IS NULL";

            if (!string.IsNullOrWhiteSpace(request.Chassi))
            {
                filtroChassi = "= ";
                filtroChassi = filtroChassi + ":chassi";
            }

            // COALESCE returns the principal driver (PRINCIPAL = 'S') for this client and chassis,
            // or falls back to the client itself. Example: client 100 whose chassis has principal
            // user 200 gives 200; with no principal row it gives 100.
            string q = string.Concat("  SELECT COALESCE(",
                                     "  ", "(",
                                     "  ", "    " + $"SELECT FICHA.CLIENTE_USUARIO",
                                     "  ", "    " + $"FROM OFI_FICHA_PROPRIETARIO_USUARIO FICHA",
                                     "  ", "    " + $"WHERE FICHA.PRINCIPAL = 'S'",
                                     "  ", "        " + $"AND FICHA.CHASSI {filtroChassi}",
                                     "  ", "        " + $"AND FICHA.CLIENTE = CLI.CLIENTE",
                                     "  ", "), CLI.CLIENTE",
                                     "  ", ") CLIENTE",
                                     "  ", "FROM FAT_CLIENTE CLI ",
                                     $" WHERE CLI.CLIENTE = {request.Cliente}");

            // The chassi parameter is always passed, even when the filter text is "IS NULL" and
            // does not use it.
            int? condutor = base.DbContext.ObterScalar<int?>(q, new { chassi = request.Chassi });

            // Since the fallback is the client itself, this is null only when the FAT_CLIENTE row
            // is not found.
            if (condutor.HasValue)
            {
                result.Condutor = condutor;
                // Deleting is offered only when the resolved driver is someone other than the
                // client, meaning a principal driver row was found.
                if (result.Condutor != request.Cliente)
                    result.BotaoExcluirCondutorEnabled = true;

                // Adding a driver needs a chassis to attach the driver row to.
                if (!string.IsNullOrEmpty(request.Chassi))
                    result.BotaoIncluirCondutorEnabled = true;
            }

            // Today's date is used only as a carrier for the contact hour and minute.
            DateTime data = DateTime.Now;

            // ContatoHorarioIni is read as "HHMM": characters 0–1 give the hour and 2–3 the
            // minute, so "0830" becomes today at 08:30. Shorter strings make Substring throw.
            if (!string.IsNullOrEmpty(result.Cliente.ContatoHorarioIni))
                result.DtaContatoHorarioIni = new DateTime(data.Year, data.Month, data.Day, result.Cliente.ContatoHorarioIni.Substring(0, 2).ToInt(), result.Cliente.ContatoHorarioIni.Substring(2, 2).ToInt(), 0);

            // Same "HHMM" layout for the end of the contact window, e.g. "1745" becomes today at
            // 17:45.
            if (!string.IsNullOrEmpty(result.Cliente.ContatoHorarioFim))
                result.DtaContatoHorarioFim = new DateTime(data.Year, data.Month, data.Day, result.Cliente.ContatoHorarioFim.Substring(0, 2).ToInt(), result.Cliente.ContatoHorarioFim.Substring(2, 2).ToInt(), 0);

            // A null DataProcessamento makes GetSituacaoCredito use today's date.
            result.SituacaoCreditoCliente = GetSituacaoCredito(request.Empresa, request.Revenda, request.Cliente, request.DataProcessamento);

            result.UltimaNotaFiscal = this.BuscaUltimaNotaCliente(request.Cliente);

            // Must run after result.Condutor is set above, because its first query filters on that
            // driver.
            AbrePrincipalCondutor(ref result, request);

            // Only block codes '3' and '5' mark sales as suspended; every other code leaves
            // VendaSuspensa and its text untouched.
            switch (result.Cliente.BloqueioCredito)
            {
                case '3': result.VendaSuspensa = true; result.TxtVendaSuspensa = "Crédito suspenso"; break;
                case '5': result.VendaSuspensa = true; result.TxtVendaSuspensa = "Venda Suspensa"; break;
            }

            return result;
        }

        /// <summary>
        /// Returns the principal driver for the client and chassis, or the client code when no row
        /// is marked principal. A null chassis makes the comparison unknown in SQL, so the result
        /// falls back to the client; null is returned only when the client row is not found.
        /// </summary>
        public int? BuscaCondutor(int cliente, string chassi)
        {
            string q = "  SELECT COALESCE(  \n" +
                       "                               \t\t(  \n" +
                       "                               \t\t\tSELECT FICHA.CLIENTE_USUARIO  \n" +
                       "                               \t\t\tFROM OFI_FICHA_PROPRIETARIO_USUARIO FICHA   \n" +
                       "                               \t\t\tWHERE FICHA.PRINCIPAL = 'S'  \n" +
                       "                               \t\t\t\tAND FICHA.CHASSI = :chassi \n" +
                       "                               \t\t\t\tAND FICHA.CLIENTE = CLI.CLIENTE  \n" +
                       "                               \t\t), CLI.CLIENTE  \n" +
                       "                               \t) CLIENTE   \n" +
                       "                               FROM FAT_CLIENTE CLI   \n" +
                       "                               WHERE CLI.CLIENTE = :cliente ";

            // Both values go as bound parameters, matching :chassi and :cliente by name.
            int? condutor = base.DbContext.ObterScalar<int?>(q, new { chassi = chassi, cliente = cliente });

            return condutor;
        }

        /// <summary>
        /// Sets or clears the principal flag on the driver rows of one client's chassis, using the
        /// driver that BuscaCondutor resolves.
        /// </summary>
        public void AlteraPrincipalCondutor(AlteraPrincipalCondutorModel model)
        {
            // Clearing marks every driver row of this client and chassis as 'N', leaving the
            // vehicle with no principal driver.
            if (!model.PrincipalCondutor)
            {
                #region Principal = False

                string q = "update OFI_FICHA_PROPRIETARIO_USUARIO \n" +
                           "                     set PRINCIPAL = 'N'\n" +
                           "                    where CLIENTE = :Cliente\n" +
                           "                      and CHASSI = :Chassi";

                // The model itself supplies :Cliente and :Chassi by property name.
                base.DbContext.Execute(q, model, trans: null, closeConnection: true);

                #endregion
            }
            else
            {
                // Read before any update, so it reflects the principal driver as it stood, or the
                // client code when none was marked.
                int? condutorPrincipal = BuscaCondutor(model.Cliente, model.Chassi);

                #region Principal = True

                // First statement marks the resolved driver's row as principal; if no row has that
                // CLIENTE_USUARIO, nothing changes.
                string q = "update OFI_FICHA_PROPRIETARIO_USUARIO \n" +
                           "                     set PRINCIPAL = 'S'\n" +
                           "                    where CLIENTE = :Cliente\n" +
                           "                      and CHASSI = :Chassi \n" +
                           "                      and CLIENTE_USUARIO = :condutorPrincipal ";

                base.DbContext.Execute(q, new { model.Cliente, model.Chassi, condutorPrincipal }, trans: null, closeConnection: true);

                // Second statement marks every other driver of the same client and chassis as 'N',
                // so at most the resolved driver stays 'S'. The two updates run separately with no
                // shared transaction.
                q = "update OFI_FICHA_PROPRIETARIO_USUARIO \n" +
                    "                     set PRINCIPAL = 'N'\n" +
                    "                    where CLIENTE = :Cliente\n" +
                    "                      and CHASSI = :Chassi \n" +
                    "                      and CLIENTE_USUARIO <> :condutorPrincipal ";

                base.DbContext.Execute(q, new { model.Cliente, model.Chassi, condutorPrincipal}, trans: null, closeConnection: true);

                #endregion
            }
        }

        /// <summary>
        /// Removes the driver row that BuscaCondutor resolves for this client and chassis.
        /// </summary>
        public void ExcluiCondutor(int cliente, string chassi)
        {
            // With no principal marked this resolves to the client itself, so the delete targets a
            // row whose CLIENTE_USUARIO equals the client, if one exists.
            int? condutor = BuscaCondutor(cliente, chassi);

            // Null only when the client row does not exist; then nothing is deleted.
            if (condutor.HasValue)
            {
                string q = "delete from OFI_FICHA_PROPRIETARIO_USUARIO \n" +
                           "                                          where CHASSI = :chassi\n" +
                           "                                            and CLIENTE = :cliente\n" +
                           "                                            and CLIENTE_USUARIO = :condutorPrincipal";

                base.DbContext.Execute(q, new { chassi = chassi, cliente = cliente, condutorPrincipal = condutor}, trans: null, closeConnection: true);
            }
        }

        /// <summary>
        /// Links another client as a non-principal driver of a vehicle, after three checks that
        /// each raise a 412 error.
        /// </summary>
        public void IncluirClienteCondutor(IncluirClienteCondutorModel model)
        {
            #region Validações

            // A driver code of zero or less fails with the message in the else branch below.
            if (model.ClienteCondutor > 0)
            {
                var sqlValidaCondutor = "select CHASSI from OFI_FICHA_PROPRIETARIO_USUARIO \n" +
                                        "                         where CHASSI = :Chassi\n" +
                                        "                           and CLIENTE = :Cliente\n" +
                                        "                           and CLIENTE_USUARIO = :ClienteCondutor";

                // Any CHASSI returned means this exact client/chassis/driver row already exists,
                // so a duplicate is refused.
                if (!string.IsNullOrEmpty(base.DbContext.ObterScalar<string>(sqlValidaCondutor, model)))
                {
                    throw new BeltaroException("O cliente selecionado já está cadastrado como condutor deste veículo! \r\n Operação não executada.", statusCode: 412);
                }

                // Ownership comes from OFI_FICHA_PROPRIETARIO by chassis alone, using the model's
                // :Chassi.
                sqlValidaCondutor = "SELECT CLIENTE FROM OFI_FICHA_PROPRIETARIO where CHASSI = :Chassi";

                var clientePropietario = this.DbContext.ExecuteScalar<Nullable<int>>(sqlValidaCondutor, model);

                // A missing owner row gives null, which never equals model.Cliente, so the error
                // is raised with empty brackets for the owner.
                if (clientePropietario != model.Cliente)
                {
                    throw new BeltaroException($"Cliente atual [{model.Cliente}], não é o cliente [{clientePropietario}] dono do veiculo! \r\n Operação não executada.", statusCode: 412);
                }
                else
                {
                    // New drivers are always inserted as PRINCIPAL = 'N'; AlteraPrincipalCondutor
                    // is the path that marks one as principal.
                    sqlValidaCondutor = "Insert into OFI_FICHA_PROPRIETARIO_USUARIO \n" +
                                        "                                           (CHASSI, CLIENTE, CLIENTE_USUARIO, PRINCIPAL) \n" +
                                        "                                  values \n" +
                                        "                                            (:Chassi, :Cliente, :ClienteCondutor, 'N')";

                    this.DbContext.Execute(sqlValidaCondutor, model, trans: null, closeConnection: true);
                }
            }
            else
            {
                throw new BeltaroException("Nenhum condutor selecionador!", statusCode: 412);
            }

            #endregion
        }

        /// <summary>
        /// Sets PrincipalCondutor and PrincipalCondutorEnabled on the result from the driver rows
        /// of the requested client, driver and chassis.
        /// </summary>
        public void AbrePrincipalCondutor(ref ObterClienteResult result, ObterCadastroClienteRequest request)
        {
            // The control starts enabled and is disabled only in the case where no principal
            // exists at all.
            result.PrincipalCondutorEnabled = true;
            string q = "select PRINCIPAL \n" +
                       "                  from OFI_FICHA_PROPRIETARIO_USUARIO \n" +
                       "                  where CLIENTE = :Cliente\n" +
                       "                    and CLIENTE_USUARIO = :Condutor\n" +
                       "                    and CHASSI = :Chassi ";

            // Anonymous property names Cliente, Condutor and Chassi bind to the :Cliente,
            // :Condutor and :Chassi parameters.
            char? principal = this.DbContext.ExecuteScalar<char?>(q, new { request.Cliente, result.Condutor, request.Chassi});

            // No row for this driver, for example when the resolved driver is the client itself
            // with no own row.
            if (principal == null)
            {
                // Looks for any other driver of this client and chassis already marked principal.
                q = "select PRINCIPAL \n" +
                    "                  from OFI_FICHA_PROPRIETARIO_USUARIO \n" +
                    "                  where CLIENTE = :Cliente\n" +
                    "                    and CHASSI = :Chassi\n" +
                    "                    and PRINCIPAL = 'S' ";

                char? principalEncontrado = this.DbContext.ExecuteScalar<char?>(q, new { request.Cliente, request.Chassi});

                //caso enontrado uma outra pessoa como condutor principal

                if (principalEncontrado != null)
                {
                    // Another driver is principal, so this one is shown as not principal and the
                    // control stays enabled.
                    result.PrincipalCondutor = false;
                }
                else
                {
                    // Nobody is principal, so the shown driver is treated as principal and the
                    // control is locked.
                    result.PrincipalCondutor = true;
                    result.PrincipalCondutorEnabled = false;
                }

            }
            else
                result.PrincipalCondutor = (int?)principal == (int)'S';
        }

        /// <summary>
        /// Returns a key for the client's most recent invoice with FTT.TIPO 'S' and
        /// SUBTIPO_TRANSACAO 'N', or whatever the scalar read yields when none exist.
        /// </summary>
        public string BuscaUltimaNotaCliente(int cliente)
        {

            // The key joins company, branch, invoice number, series, transaction type and counter
            // with '-', e.g. "1-2-5501-1-V01-3". The subquery restricts rows to the latest
            // DTA_ENTRADA_SAIDA under the same type filters.
            string q = "SELECT FMC.EMPRESA || '-' ||\n" +
                       "                          FMC.REVENDA || '-' || \n" +
                       "                          FMC.NUMERO_NOTA_FISCAL || '-' || \n" +
                       "                          FMC.SERIE_NOTA_FISCAL || '-' ||  \n" +
                       "                          FMC.TIPO_TRANSACAO || '-' || \n" +
                       "                          FMC.CONTADOR \n" +
                       "                     FROM FAT_MOVIMENTO_CAPA FMC \n" +
                       "                    INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) \n" +
                       "                    WHERE CLIENTE = :cliente\n" +
                       "                      AND FTT.TIPO = 'S'\n" +
                       "                      AND FTT.SUBTIPO_TRANSACAO = 'N'  \n" +
                       "                      AND DTA_ENTRADA_SAIDA = (SELECT MAX(DTA_ENTRADA_SAIDA) \n" +
                       "                                                 FROM FAT_MOVIMENTO_CAPA FMC \n" +
                       "                                                INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) \n" +
                       "                                                WHERE CLIENTE = :cliente\n" +
                       "                                                  AND FTT.TIPO = 'S'\n" +
                       "                                                  AND FTT.SUBTIPO_TRANSACAO = 'N')";

            var nlb = base.DbContext.ObterScalar<string>(q, new { cliente = cliente });

            return nlb;
        }

        /// <summary>
        /// Builds the credit summary for a client at a company/branch; a missing client raises a
        /// 412 error.
        /// </summary>
        public SituacaoCreditoCliente GetSituacaoCredito(int empresa,int revenda, int cliente, DateTime? dataProcessamento = null)
        {
            SituacaoCreditoCliente result = new SituacaoCreditoCliente();
            FatClienteModel fatCliente = this.GetFatCliente(cliente);

            if (fatCliente == null)
                throw new BeltaroException("Cliente não existe!", statusCode: 412);

            // A null processing date defaults to now, and the next step drops the time, so any
            // time of day counts as that whole date.
            if (dataProcessamento == null)
                dataProcessamento = DateTime.Now;

            dataProcessamento = dataProcessamento.Value.Date;

            // The block character is turned into a number through its string form; codes 0–5 get a
            // description, any other code leaves DescricaoBloqueioCredito unset.
            switch (fatCliente.BloqueioCredito.ToString().ToInt())
            {
                case 0: result.DescricaoBloqueioCredito = "Sem Bloqueio"; break;
                case 1: result.DescricaoBloqueioCredito = "Crédito Normal"; break;
                case 2: result.DescricaoBloqueioCredito = "Antes Consultar"; break;
                case 3: result.DescricaoBloqueioCredito = "Crédito Suspenso"; break;
                case 4: result.DescricaoBloqueioCredito = "Advogado"; break;
                case 5: result.DescricaoBloqueioCredito = "Venda Suspensa"; break;
            }

            // A null credit limit counts as zero, so SaldoLimite below goes negative by the
            // purchase total.
            result.LimiteCredito = fatCliente.LimiteCredito.GetValueOrDefault(0M);
            result.DataLimiteCredito = fatCliente.DataLimiteCredito;

            // Both parcels start at zero and are filled by reference in the next call.
            decimal? vlrParc1 = 0M;
            decimal? vlrParc2 = 0M;

            FuncoesGerais.VerificaCreditoClienteB(empresa, revenda, 0, 0, 0, cliente, 1, "", dataProcessamento.Value, ref vlrParc1, ref vlrParc2, null, false);

            // The branch parameter SOMAR_VENDAS_NAOREALIZADAS decides whether unbilled sales are
            // looked up; only the exact value "S" enables it.
            var somarVendasNaoRealizadas = base.DbContext.ObterScalar<string>("Select SOMAR_VENDAS_NAOREALIZADAS\n" +
                                                                              "                                                    FROM FIN_PARAMETRO \n" +
                                                                              "                                                  WHERE EMPRESA = :empresa AND REVENDA = :revenda",
                                                                              new { empresa, revenda });

            if (somarVendasNaoRealizadas == "S")
            {
                // A client without a group is passed as group 0; a null return becomes zero.
                result.VlrNaoFaturado = FuncoesGerais.BuscaValoresNaoFaturados(empresa, revenda, 0, cliente, fatCliente.GrupoCliente.GetValueOrDefault(0), dataProcessamento.Value).GetValueOrDefault(0M);
            }

            // The group limit is read only for clients in a group, and a group without a limit
            // gives zero.
            if (fatCliente.GrupoCliente != null)
            {
                result.LimiteCreditoGrupo = base.DbContext.ObterScalar<decimal?>("Select LIMITE_CREDITO \n" +
                                                                                   "                                            from FAT_GRUPO_CLIENTE \n" +
                                                                                   "                                            WHERE GRUPO_CLIENTE = :GrupoCliente", new { GrupoCliente = fatCliente.GrupoCliente }).GetValueOrDefault(0M);
            }

            // Purchases are the sum of the two parcels, each null treated as zero.
            result.TotalCompras = vlrParc1.GetValueOrDefault(0M) + vlrParc2.GetValueOrDefault(0M);
            // Balance uses only the two parcels. Example: limit 10000 with parcels 3000 and 1500
            // gives TotalCompras 4500 and SaldoLimite 5500; VlrNaoFaturado and the group limit are
            // reported separately and not subtracted.
            result.SaldoLimite = result.LimiteCredito - (vlrParc1.GetValueOrDefault(0M) + vlrParc2.GetValueOrDefault(0M));

            return result;

        }

        /// <summary>
        /// Returns true only when the code has a row in FAT_PESSOA_JURIDICA; a client found only
        /// elsewhere returns false.
        /// </summary>
        public bool ExisteCliente(int cliente)
        {
            try
            {
                // Runs on the Conexao singleton instead of DbContext, with the client code written
                // into the SQL text.
                if (Conexao.GetInstance().GetScalar<object>($"SELECT CLIENTE FROM FAT_PESSOA_JURIDICA WHERE CLIENTE = {cliente}", null) == null)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as BeltaroException carrying the original message after
                // a fixed prefix.
                throw new BeltaroException("Falha ao verificar se cliente cadastrado. " + ex.Message);
            }
        }

        /// <summary>
        /// Reads one FAT_CLIENTE row into a FatClienteSimplificado; the optional transaction lets
        /// callers read inside their own open transaction.
        /// </summary>
        public FatClienteSimplificado ObterClienteSimplificado(int cliente, IDbTransaction transaction = null)
        {
            // Each column is aliased to the matching property name, which is how the row is mapped
            // onto FatClienteSimplificado.
            var sqlCliente = "select CLIENTE Cliente,\n" +
                                "CLIENTE_TITULAR ClienteTitular,\n" +
                                "FISJUR Fisjur,\n" +
                                "CLIFOR Clifor,\n" +
                                "SITUACAO_CREDITO SituacaoCredito,\n" +
                                "BLOQUEIO_CREDITO BloqueioCredito,\n" +
                                "PRODUTOR_RURAL ProdutorRural,\n" +
                                "PRODUTOR_RURAL_SEM_CONTRA_NOTA ProdutorRuralSemContraNota,\n" +
                                "TIPOCLI Tipocli,\n" +
                                "ENDERECO_MALA EnderecoMala,\n" +
                                "COBRA_TAXA CobraTaxa,\n" +
                                "RECEBE_EMAIL RecebeEmail,\n" +
                                "RECEBE_MALADIRETA RecebeMaladireta,\n" +
                                "ACEITA_CONTATADO AceitaContatado,\n" +
                                "ACEITA_SMS AceitaSms,\n" +
                                "TIPO_DEPENDENTE TipoDependente,\n" +
                                "EMITE_CUPOM EmiteCupom,\n" +
                                "EMITE_NOTAS_FISCAIS EmiteNotasFiscais,\n" +
                                "CODIGO_PAIS CodigoPais,\n" +
                                "NOME_PAIS NomePais,\n" +
                                "CLIENTE_ESTRANGEIRO ClienteEstrangeiro,\n" +
                                "SITUACAO_IRREGULAR SituacaoIrregular,\n" +
                                "NOME Nome,\n" +
                                "DDD_TELEFONE DDDTelefone,\n" +
                                "TELEFONE Telefone,\n" +
                                "RAMAL Ramal,\n" +
                                "DDD_CELULAR DDDCelular,\n" +
                                "CELULAR Celular,\n" +
                                "DDD_FAX DDDFax,\n" +
                                "FAX Fax,\n" +
                                "PAIS_CELULAR PaisCelular,\n" +
                                "CEP_ENTREGA CepEntrega,\n" +
                                "TIPOVIA_ENTREGA TipoviaEntrega,\n" +
                                "LOGRADOURO_ENTREGA LogradouroEntrega,\n" +
                                "COMPLEMENTO_ENTREGA ComplementoEntrega,\n" +
                                "BAIRRO_ENTREGA BairroEntrega,\n" +
                                "MUNICIPIO_ENTREGA MunicipioEntrega,\n" +
                                "E_MAIL_TRABALHO EMailTrabalho,\n" +
                                "E_MAIL_CASA EMailCasa,\n" +
                                "UF_ENTREGA UfEntrega,\n" +
                                "REGIAO Regiao,\n" +
                                "MAILING Mailing,\n" +
                                "CATEGORIA Categoria,\n" +
                                "DTA_CADASTRO DtaCadastro,\n" +
                                "DTA_ULTIMA_ALTERACAO DtaUltimaAlteracao,\n" +
                                "EMPRESA_ORIGEM EmpresaOrigem,\n" +
                                "REVENDA_ORIGEM RevendaOrigem,\n" +
                                "ORIGEM Origem,\n" +
                                "FANTASIA Fantasia,\n" +
                                "ENDERECO_COBRANCA EnderecoCobranca,\n" +
                                "CAIXA_POSTAL CaixaPostal,\n" +
                                "OBSERVACAO Observacao,\n" +
                                "PRODUTOR_RURAL_OPT_FOLHAPAG ProdutorRuralOptFolhapag,\n" +
                                "SCRM_ID ScrmId\n" +
                                "from FAT_CLIENTE\n" +
                                "where CLIENTE = :cliente";

            return base.DbContext.Obter<FatClienteSimplificado>(sqlCliente, new { cliente }, transaction);
        }

    }
}
