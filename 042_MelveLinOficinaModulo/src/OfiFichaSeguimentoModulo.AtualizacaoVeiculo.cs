/*
 * Reads and updates vehicle tracking records in OFI_FICHA_SEGUIMENTO, keyed by chassis, plus
 * related reads of owners, service orders and descriptive lookup tables. Writes are guarded in
 * three ways: client postal-code checks before a full vehicle update, function-permission checks
 * before plate, service-order and owner changes, and KM validation before periodic recalculation.
 * Multi-step writes run inside a DbContext transaction, which is committed on success and, in the
 * try/catch methods, rolled back and rethrown as a BeltaroException with status 500. Several read
 * and insert methods accept an optional caller transaction so they can join a larger unit of work.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Net;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.Veiculo.CicloVida;
using CalculaPeriodicoTransacionada = MelveLin.Veiculo.CicloVida.CalculaPeriodicoTransacionada;
using MelveLin.Utils.Extensions;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiFichaSeguimentoModulo : BaseModulo, IOfiFichaSeguimentoModulo
    {
        #region Ações De Banco

        /// <summary>
        /// Updates the editable vehicle columns for the chassis in the request. It first runs the
        /// client postal-code validations, then captures the current row and writes a change log
        /// before executing the UPDATE.
        /// </summary>
        public void AtualizarDadosVeiculo(AtualizarDadosVeiculo veiculo, int usuarioLogado, int cliente)
        {
            // Runs first so an invalid client aborts the update before any transaction is opened;
            // any collected error is raised as a 412 exception.
            ValidacoesAtualizarDadosVeiculo(cliente);

            // Earlier state of the vehicle, read before the UPDATE so the change log can hold the
            // before and after values.
            var dadosAnteriores = AbreVeiculos(cliente, veiculo.Chassi);

            string sql = @"UPDATE OFI_FICHA_SEGUIMENTO SET
                                            PLACA = :Placa, 
                                            COR = :Cor, 
                                            MODELO = :Modelo,
							                COMBUSTIVEL = :Combustivel,  
							                TIPO_VEICULO = :TipoVeiculo,
							                DTA_VENDA = :DtaVenda,
							                DTA_ENTREGA = :DtaEntrega, 
							                DTA_PRIMEIRA_VENDA = :DtaPrimeiraVenda,
                                            ANO_MODELO = :AnoModelo,
                                            ANO_FABRICACAO = :AnoFabricacao,
                                            UF_EMPLACAMENTO = :UfEmplacamento,
                                            VAL_DOCUMENTACAO = :ValDocumentacao
                                     WHERE CHASSI = :Chassi ";

            var transaction = DbContext.BeginTrasaction();
            try
            {
                // The log call receives the same transaction as the UPDATE, so a failure in either
                // one rolls both back in the catch block; a null chassis is logged as an empty
                // key.
                new FuncoesGerais(DbContext).GravaLogAlteracao(1, 1, "A", "OFI_FICHA_SEGUIMENTO", veiculo.Chassi ?? "", dadosAnteriores, veiculo, transaction);

                DbContext.Execute(sql, veiculo, transaction);
                DbContext.CommitTransaction();
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction();
                // HttpStatusCode.InternalServerError.GetHashCode() yields the enum's underlying
                // value, 500.
                throw new BeltaroException("Falha ao atualizar dados do cliente. ", ex.Message, new StackTrace(true), HttpStatusCode.InternalServerError.GetHashCode());
            }
        }

        /// <summary>
        /// Valida se os ceps existentes na fat_cliente
        /// </summary>
        /// <param name="cliente"></param>
        private void ValidacoesAtualizarDadosVeiculo(int cliente)
        {
            // Collects every failure message so the caller sees all problems in one exception
            // instead of only the first.
            var listaErros = new ExceptionList();
            var DadosCliente = new FatClienteModulo().ObterDadosClienteAnterior(cliente);

            if (DadosCliente == null)
            {
                listaErros.AddMessage("Cliente não encontrado.");
            }

            // Still called when the client was not found; both CEP checks return null for a null
            // client, so only the "not found" message is added in that case.
            var ErroEntrega = ValidacoesAtualizarDadosVeiculoCepEntrega(DadosCliente);

            if (!string.IsNullOrEmpty(ErroEntrega))
            {
                listaErros.AddMessage(ErroEntrega);
            }

            var ErroCobranca = ValidacoesAtualizarDadosVeiculoCepCobranca(DadosCliente);

            if (!string.IsNullOrEmpty(ErroCobranca))
            {
                listaErros.AddMessage(ErroCobranca);
            }

            // Throws only if at least one message was added; with an empty list validation passes
            // silently.
            listaErros.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Validação Para Cep de Entrega do cliente
        /// </summary>
        /// <param name="DadosCliente"></param>
        /// <returns></returns>
        private string ValidacoesAtualizarDadosVeiculoCepEntrega(AtualizarDadosClienteModel DadosCliente)
        {
            // Checks run only when a positive CEP and a non-empty state are both present; a
            // missing CEP or state is treated as valid and returns null.
            if (DadosCliente != null && DadosCliente.CepEntrega.HasValue && DadosCliente.CepEntrega > 0 && DadosCliente.CepEntrega.HasValue
                    && !string.IsNullOrEmpty(DadosCliente.UfEntrega))
            {
                var functions = new FuncoesGerais();

                // First checks that the CEP falls in the state's range; on failure the message
                // includes the valid range so the user can correct it.
                if (!functions.ChecaCEP(DadosCliente.CepEntrega.Value, DadosCliente.UfEntrega))
                {
                    return $"CEP [{DadosCliente.CepEntrega}] inválido para o estado [{DadosCliente.UfEntrega}].\nFaixa de CEP válidos para este estado [{functions.FaixaCEPValidos(DadosCliente.UfEntrega)}].";
                }

                // Second check: the CEP must also exist in FAT_CEP. A null scalar means no row was
                // found.
                if (Conexao.GetInstance().GetScalar<object>($"SELECT CEP FROM FAT_CEP WHERE CEP={DadosCliente.CepEntrega}") == null)
                {
                    return $"CEP {DadosCliente.CepEntrega} Entrega não cadastrado.";
                }
            }

            return null;
        }

        /// <summary>
        /// Validação Para Cep de cobrança do cliente
        /// </summary>
        /// <param name="DadosCliente"></param>
        /// <returns></returns>
        private string ValidacoesAtualizarDadosVeiculoCepCobranca(AtualizarDadosClienteModel DadosCliente)
        {
            // Same two-step rule as the delivery check, applied to the billing CEP and billing
            // state.
            if (DadosCliente != null && DadosCliente.CepCobranca.HasValue && DadosCliente.CepCobranca > 0 && DadosCliente.CepCobranca.HasValue
                && !string.IsNullOrEmpty(DadosCliente.UfCobranca))
            {
                var functions = new FuncoesGerais();

                if (!functions.ChecaCEP(DadosCliente.CepCobranca.Value, DadosCliente.UfCobranca))
                {
                    return $"CEP [{DadosCliente.CepCobranca}] inválido para o estado [{DadosCliente.UfCobranca}].\nFaixa de CEP válidos para este estado [{functions.FaixaCEPValidos(DadosCliente.UfCobranca)}].";
                }

                if (Conexao.GetInstance().GetScalar<object>($"SELECT CEP FROM FAT_CEP WHERE CEP={DadosCliente.CepCobranca}") == null)
                {
                    return $"CEP {DadosCliente.CepCobranca} Cobrança não cadastrado.";
                }
            }

            return null;
        }
#endregion
        /// <summary>
        /// Returns the one-character fuel code stored for the chassis.
        /// </summary>
        public Char BuscarCombustivel(string chassi)
        {
            var sql = @"SELECT
                                           COMBUSTIVEL
                                       FROM
                                           OFI_FICHA_SEGUIMENTO
                                       WHERE
                                           CHASSI = :chassi";

            return DbContext.ObterScalar<Char>(sql, new { chassi });
        }

        /// <summary>
        /// Lists the vehicles a client can see for after-sales management, with color, family and
        /// fuel descriptions resolved through correlated subqueries.
        /// </summary>
        public List<VeiculoGestaoPosVendasModel> ObtemVeiculosGestaoPosVendas(int cliente)
        {
            // A vehicle is included when its current-owner row belongs to the client, or when the
            // client is linked to that owner row as a user. The left outer join keeps owner rows
            // that have no linked users. Vehicles with LISTA_NEGRA set to any value other than
            // null or 'N' are left out, and results are sorted by family description.
            var sql = @"select OFS.CHASSI Chassi, 
                    OFS.PLACA Placa, 
                    OFS.COMBUSTIVEL Combustivel, 
                    OFS.DTA_VENDA DtaVenda, 
                    OFS.DTA_PRIMEIRA_VENDA DtaPrimeiraVenda, 
                    (select CR.DES_COR 
                      from VEI_COR CR 
                      where CR.EMPRESA = OFS.EMPRESA 
                       and CR.COR = OFS.COR) DesCor, 
                    TIPO_PERIODICO TipoPeriodico, 
                    OFS.DTA_ATUALIZACAO_KM DtaAtualizacaoKM, 
                    OFS.KM_ATUAL KmAtual, 
                    OFS.ANO_FABRICACAO || '/' || OFS.ANO_MODELO AnoFabricacaoAnoModelo, 
                    (select FAM.DES_FAMILIA
                      from VEI_FAMILIA FAM
                          inner join VEI_MODELO VMO on
                              (VMO.EMPRESA = FAM.EMPRESA
                           and VMO.FAMILIA = FAM.FAMILIA)
                      where VMO.MODELO = OFS.MODELO
                        and VMO.EMPRESA = OFS.EMPRESA) DesFamilia,
					(select VC.DES_COMBUSTIVEL 
                     from VEI_COMBUSTIVEL VC 
                     where VC.COMBUSTIVEL = OFS.COMBUSTIVEL) DesCombustivel
                 from OFI_FICHA_SEGUIMENTO OFS 
                where ((OFS.LISTA_NEGRA is null) or (OFS.LISTA_NEGRA = 'N')) 
                  and OFS.CHASSI in  (select OFP.CHASSI 
                                        from OFI_FICHA_PROPRIETARIO OFP 
                                              left outer join OFI_FICHA_PROPRIETARIO_USUARIO OFPU on
                                                      (OFPU.CLIENTE = OFP.CLIENTE
                                                   and OFPU.CHASSI = OFP.CHASSI)
                                       where OFP.PROPRIETARIO_ATUAL = 'S'
                                         and OFP.CHASSI = OFS.CHASSI 
                                         and (OFP.CLIENTE = :cliente or 
                                              OFPU.CLIENTE_USUARIO = :cliente ))
                     order by DesFamilia";

            return DbContext.ObterLista<VeiculoGestaoPosVendasModel>(sql, new { cliente });
        }

        /// <summary>
        /// Builds the screen labels and the first-sale-date flag used before the current KM is
        /// edited. The labels depend on the dealership's brand type; the flag depends on the
        /// vehicle's stored sale dates.
        /// </summary>
        public ParametrosCalcularKmAtualResult ParametrosCalcularKmAtual(int empresa, int revenda, string chassi)
        {
            var response = new ParametrosCalcularKmAtualResult();

            var tipoMarca = GerRevendaModulo.BuscaGerRevenda(empresa, revenda, "TIPO_MARCA");
            // Brand types "Q" and "T" get "H." wording on the screen; every other value, including
            // null, gets the KM wording.
            if (tipoMarca == "Q" || tipoMarca == "T")
            {
                response.NomeTelaAlterarKm = "Alterar o H. Atual";
                response.TextoTituloAlterarKm = "Atualize o H. Atual";
            }
            else
            {
                response.NomeTelaAlterarKm = "Alterar KM Atual";
                response.TextoTituloAlterarKm = "Atualize a KM Atual";
            }

            var isObrigaDtaPrimeiraVenda = new OfiParametroModulo().isObrigaDtaPrimeiraVenda(empresa, revenda);

            var sql = @"select CHASSI, DTA_PRIMEIRA_VENDA, DTA_VENDA 
                    from OFI_FICHA_SEGUIMENTO 
                    where CHASSI = :chassi";

            // Reads only the chassis and the two sale dates that decide the flag.
            var ofiFichaSeguimento = DbContext.Obter<OfiFichaSeguimentoModel>(sql, new { chassi });
            // When both sale dates are already stored, the method returns early with the flag set
            // to true.
            if (ofiFichaSeguimento.DtaPrimeiraVenda != null && ofiFichaSeguimento.DtaVenda != null)
            {
                response.AtivarTelaPrimeiraDataVenda = true;
                return response;
            }
            if (isObrigaDtaPrimeiraVenda)
            {
                if (ofiFichaSeguimento.DtaPrimeiraVenda == null || ofiFichaSeguimento.DtaPrimeiraVenda.GetValueOrDefault().ToOADate().IsEqual(0))
                {
                    response.AtivarTelaPrimeiraDataVenda = true;
                }
            }
            response.AtivarTelaPrimeiraDataVenda = false;

            return response;
        }

        /// <summary>
        /// Writes the first sale date for one chassis outside any transaction; a chassis with no
        /// row updates nothing and raises no error.
        /// </summary>
        public void SalvaDtaPrimeiraVenda(SalvaDtaPrimeiraVendaRequest model)
        {
            var sql = @"update OFI_FICHA_SEGUIMENTO 
                          set DTA_PRIMEIRA_VENDA = :DtaPrimeiraVenda
                             where CHASSI = :Chassi";

            DbContext.Execute(sql, model);
        }

        /// <summary>
        /// Records a new current KM by recalculating the vehicle's periodic services inside a
        /// transaction. Validation is optional and runs only when validarKm is true.
        /// </summary>
        public void AtualizaKM(AtualizarKMRequest model, bool validarKm = false)
        {
            if (validarKm)
            {
                // Zero or negative KM is rejected before the module-level check; for example
                // KmAtual = 0 throws 412 without calling KmValida.
                if (model.KmAtual <= 0 || !new FuncoesGeraisOficinaModulo().KmValida(model.Empresa, model.Revenda,
                    model.Chassi, model.KmAtual, -1))
                {
                    throw new BeltaroException("KM informada é inválida!", null, 412);
                }
            }

            var transaction = DbContext.IniciaTransacao();

            // The recalculation receives the new KM and the transaction. The three string
            // arguments are empty and the remaining argument is null.
            new CalculaPeriodicoTransacionada(DbContext, transaction).CalculaPeriodicos(model.Empresa, model.Revenda, model.Chassi,
                model.KmAtual, string.Empty, string.Empty, string.Empty, null, false);

            DbContext.CommitTransaction(transaction);
        }

        /// <summary>
        /// Reads the current KM, its update date, the periodic type and the plate for one chassis.
        /// Passing a transaction lets a caller read its own uncommitted changes.
        /// </summary>
        public AbreKMOficinaResult AbreKMOficina(string Chassi, IDbTransaction transaction = null)
        {
            var sql = @"select 
                            CHASSI Chassi, 
                            KM_ATUAL KmAtual, 
                            DTA_ATUALIZACAO_KM DtaAtualizacaoKm, 
                            TIPO_PERIODICO TipoPeriodico, 
                            PLACA Placa
                         from OFI_FICHA_SEGUIMENTO 
                         where CHASSI = :Chassi";

            return DbContext.Obter<AbreKMOficinaResult>(sql, new { Chassi }, transaction);
        }

        /// <summary>
        /// Changes a vehicle's plate after a permission check for function 485 and plate
        /// validation; both failures throw 412.
        /// </summary>
        public void AtualizarPlaca(AtualizarPlacaRequest request)
        {
            int idFuncao = 485;

            if (!new FuncoesGerais().PermissaoFuncao(request.Usuario, idFuncao))
            {
                throw new BeltaroException(
                    $"Usuário não possui permissão para esta função.\r\nFunção [{idFuncao}].", null, 412);
            }

            // Normalizes the request in place before validating and storing, so "abc-1234" becomes
            // "ABC1234" and the stored plate never contains hyphens.
            request.Placa = request.Placa.Replace("-", "").ToUpper();

            if (!new FuncoesGeraisOficinaModulo().PlacaValida(request.Placa))
            {
                throw new BeltaroException("Placa informada é inválida!", null, 412);
            }

            var sql = @"UPDATE OFI_FICHA_SEGUIMENTO 
                            SET PLACA = :Placa
                    WHERE CHASSI = :Chassi";

            DbContext.Execute(sql, request);
        }

        /// <summary>
        /// Updates the mileage of one service order, identified by company, dealership, contact and
        /// order number, and returns a message describing the outcome.
        /// </summary>
        public string SalvaManutencaoOs(FichaSeguimentoOrdemServicoRequest request)
        {
            // Permission 194 is required only when the request's situation is 9; other situations
            // skip the check.
            if (request.Situacao == 9 &&
                new FuncoesGerais().PermissaoFuncao(request.Usuario, 194) == false)
            {
                throw new BeltaroException(
                    $"Usuário não possui permissão para esta função.\r\nFunção [{194}].", null, 412);
            }

            var transaction = DbContext.BeginTrasaction();
            try
            {
                var UpdateOs = @" UPDATE OFI_ORDEM_SERVICO SET 
                                    KILOMETRAGEM = :Kilometragem
                                WHERE Empresa = :Empresa
                                AND Revenda = :Revenda
                                AND Contato = :Contato
                                AND NRO_OS = :NroOs";

                string resultOs = string.Empty;

                // Zero affected rows is not an error: the transaction still commits and the caller
                // gets the "nothing updated" message.
                if (DbContext.Execute(UpdateOs, request, transaction) > 0)
                {
                    resultOs = "Registro atualizado com sucesso!";
                }
                else
                {
                    resultOs = "Nenhum registro foi atualizado. Verifique!";
                }

                DbContext.CommitTransaction();

                return resultOs;
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction();
                throw new BeltaroException("Falha ao atualizar dados da ordem de serviço. ", ex.Message, new StackTrace(true), HttpStatusCode.InternalServerError.GetHashCode());
            }
        }

        /// <summary>
        /// Tells whether a tracking record exists for the chassis, delegating to the base helper
        /// with this table and a chassis filter.
        /// </summary>
        public bool ExisteRegistro(string pChassi, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("OFI_FICHA_SEGUIMENTO",
                                "CHASSI = :Chassi", new { Chassi = pChassi }, transaction);
        }

        /// <summary>
        /// Returns the rollover count and mileage of the vehicle's most recent service order in the
        /// given company. "Most recent" means the highest emission date among its orders whose
        /// situation is not 7.
        /// </summary>
        public KmUltimaOS ObterKMUltimaOS(int empresa, string chassi)
        {
            // The subquery finds the maximum emission date. The outer query then returns any order
            // for the same vehicle and company whose emission date equals that maximum.
            var sql = @"select OOS.NRO_VIRADA NroVirada, OOS.KILOMETRAGEM Km
                         from OFI_ATENDIMENTO OAT, OFI_ORDEM_SERVICO OOS
                        where OAT.EMPRESA = :empresa
                          and OAT.CHASSI  = :chassi
                          and OOS.EMPRESA = OAT.EMPRESA
                          and OOS.REVENDA = OAT.REVENDA
                          and OOS.CONTATO = OAT.CONTATO
                          and OOS.DTA_EMISSAO = (Select max(OS2.DTA_EMISSAO) 
                                                   from OFI_ATENDIMENTO OA2, OFI_ORDEM_SERVICO OS2
                                                  where OA2.EMPRESA = :empresa
                                                    and OA2.CHASSI  = :chassi
                                                    and OS2.EMPRESA = OA2.EMPRESA 
                                                    and OS2.REVENDA = OA2.REVENDA 
                                                    and OS2.CONTATO = OA2.CONTATO
                                                    and OS2.SITUACAO_OS <> 7)";

            return DbContext.Obter<KmUltimaOS>(sql, new { empresa, chassi });
        }

        /// <summary>
        /// Returns only the company and model codes for a chassis.
        /// </summary>
        public OfiFichaSeguimentoModeloModel ObterModelo(string pChassi)
        {
            var sql = @"Select EMPRESA Empresa, MODELO Modelo From OFI_FICHA_SEGUIMENTO Where CHASSI = :Chassi";
            return DbContext.Obter<OfiFichaSeguimentoModeloModel>(sql, new { Chassi = pChassi });
        }

        /// <summary>
        /// Stamps the send date on the chassis's record. It returns true on success; any failure is
        /// rethrown with the SQL text and chassis attached, so false is never returned.
        /// </summary>
        public bool AtualizaDataEnvioScania(DateTime dataAtualizacao, string chassi)
        {
            string querySelect =
                $"update OFI_FICHA_SEGUIMENTO set DTA_ENVIO_SCANIA = :dataAtualizacao where CHASSI = :chassi "+
                    "";

            try
            {
                DbContext.Execute(querySelect, new { dataAtualizacao, chassi });
                return true;
            }
            catch (Exception ex)
            {
                throw new BeltaroException($"Erro ao atualiza o campo OFI_FICHA_SEGUIMENTO.DTA_ENVIO_SCANIA: {ex.Message}", stack: null, errorCode: 500, sqlQuery: querySelect, parametros: chassi);
            }
        }

        /// <summary>
        /// Lists the vehicles for which the client is the current owner, excluding records whose
        /// EXCLUIDO flag is 'S'. A null flag counts as not excluded.
        /// </summary>
        public List<OfiFichaSeguimentoSimplesModel> ObterListaSimplesPorCliente(int pClienteProprietario)
        {
            // EXCLUIDO is aliased to ExcluidoBD, the property name that
            // InsereFichaSeguimentoSimples binds back into the EXCLUIDO column.
            var sql = @"Select  OFS.CHASSI Chassi,
                                    OFS.PLACA Placa,
                                    OFS.MODELO Modelo,
                                    OFS.ANO_FABRICACAO AnoFabricacao,
                                    OFS.ANO_MODELO AnoModelo,
                                    OFS.COR Cor,
                                    OFS.COMBUSTIVEL Combustivel,
                                    OFS.KM_MEDIA KmMedia,
                                    OFS.CATEGORIA Categoria,
                                    OFS.EMPRESA Empresa,
                                    OFS.REVENDA Revenda,
                                    OFS.EXCLUIDO ExcluidoBD
                     from OFI_FICHA_SEGUIMENTO OFS
                        inner join OFI_FICHA_PROPRIETARIO OFP on
                            (OFS.CHASSI = OFP.CHASSI)
                    where OFP.CLIENTE = :ClienteProprietario
                        and OFP.PROPRIETARIO_ATUAL = 'S'
                        and (OFS.EXCLUIDO = 'N' or OFS.EXCLUIDO is null)";

            return DbContext.ObterLista<OfiFichaSeguimentoSimplesModel>(sql, new { ClienteProprietario = pClienteProprietario });
        }

        /// <summary>
        /// Inserts a minimal tracking record with TIPO_VEICULO fixed to 'C'.
        /// </summary>
        public void InsereFichaSeguimentoSimples(OfiFichaSeguimentoSimplesModel registro, IDbTransaction transaction = null)
        {
            var sqlinsert = @"Insert into OFI_FICHA_SEGUIMENTO 
                                (CHASSI, PLACA, MODELO, ANO_FABRICACAO, ANO_MODELO, COR, COMBUSTIVEL, TIPO_VEICULO, KM_MEDIA, CATEGORIA, EMPRESA, REVENDA, EXCLUIDO)
                            Values
                                (:Chassi, :Placa, :Modelo, :AnoFabricacao, :AnoModelo, :Cor, :Combustivel, 'C', :KmMedia, :Categoria, :Empresa, :Revenda, :ExcluidoBD)";
            // Without a caller transaction the insert goes through the shared Conexao instance;
            // with one it runs on DbContext inside that transaction, so it commits or rolls back
            // with the caller.
            if (transaction == null)
                Conexao.GetInstance().Execute(sqlinsert, registro);
            else
                DbContext.Execute(sqlinsert, registro, transaction);
        }

        /// <summary>
        /// Marks a record as deleted or restores it by mapping true to 'S' and false to 'N'. These
        /// are the values the listing above filters on; the default marks the record as deleted.
        /// </summary>
        public void AlteraExcluido(string pChassi, bool pExcluido = true, IDbTransaction transaction = null)
        {
            var sql = @"Update OFI_FICHA_SEGUIMENTO Set EXCLUIDO = :Excluido Where CHASSI = :Chassi";
            DbContext.Execute(sql, new { Chassi = pChassi, Excluido = pExcluido ? "S" : "N" }, transaction);
        }

        /// <summary>
        /// Makes the selected client the vehicle's owner after a permission check for function 352,
        /// provided the client is not already the current owner.
        /// </summary>
        public void AlterarProprietarioVeiculo(AlterarProprietarioVeiculoRequest model)
        {
            var permissaoFuncao = 352;
            if (!new FuncoesGerais().PermissaoFuncao(model.Usuario, permissaoFuncao))
            {
                throw new BeltaroException(
                    $"Usuário não possui permissão para esta função.\r\nFunção [{permissaoFuncao}].", null, 412);
            }

            // Looks for an owner row linking this chassis and the selected client, whether that
            // row is current or historic.
            var sql =
                @"SELECT 
                            CHASSI Chassi, 
                            PROPRIETARIO_ATUAL ProprietarioAtual
                        FROM OFI_FICHA_PROPRIETARIO 
                       WHERE CHASSI = :Chassi
                         AND CLIENTE = :ClienteSelecionado ";

            var consultaProprietarioVeiculo = DbContext.Obter<ConsultaProprietarioVeiculo>(sql, model);

            // Only a current-owner row blocks the change. A former owner ('N') or no row at all
            // lets the transfer continue.
            if (consultaProprietarioVeiculo != null && consultaProprietarioVeiculo.ProprietarioAtual == 'S')
            {
                throw new BeltaroException("O cliente selecionado já está cadastrado como proprietário deste veículo! \r\n Operação não executada.", null, 412);
            }

            // The client name is looked up here and carried with the chassis and client code into
            // the transfer.
            var ofiTrocarProprietario = new OfiTrocarProprietarioModel()
            {
                Chassi = model.Chassi,
                CodigoCliente = model.ClienteSelecionado,
                NomeCliente = new FatClienteModulo().ObterClienteNome(model.ClienteSelecionado)
            };
            
            // Hands the owner change to the owner module.
            new OfiFichaProprietarioModulo().TrocaProprietario(ofiTrocarProprietario);
        }
    }
}
