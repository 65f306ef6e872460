/*
 * Publishes a dealer's sellable vehicle stock to the Renew portal and withdraws vehicles that are
 * no longer available. HTTP calls go through renewVehicles, and database reads and writes go
 * through veiculoModulo. For each configured parameter set, SetParametroRdcs is called before
 * IntegracaoAtiva is checked and before any Renew call is made for that set. Each available
 * vehicle has its web price filled in if missing and is then sent. On success its web integration
 * record and date are updated, and its four photos are reconciled: stale ones are deleted, pending
 * ones uploaded, and the Renew asset ids read back and stored. The remaining public methods pass
 * queries and updates through to veiculoModulo, and one of them wraps its updates in a single
 * database transaction.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.Veiculo.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Veiculo.Atendimento;

namespace MelveLin.Application.Fabrica.Renault
{
    /// <summary>
    /// Implements IVeiVeiculoModulo on top of the DbContext available from BaseModulo; both fields
    /// are created in the constructors and kept for the object's lifetime.
    /// </summary>
    public class RenIntegracaoRenewApplicationModulo : BaseModulo, IVeiVeiculoModulo
    {
        /// <summary>
        /// Renew API module; it also exposes the parameter sets, the IntegracaoAtiva flag and the
        /// HouveErrosNaExecucaoAtual flag that this class reads after each send.
        /// </summary>
        private readonly RenIntegracaoRenewVeihiclesModulo renewVehicles;
        /// <summary>
        /// Database access for stock lists, optional items, photos and web integration records,
        /// built on the same DbContext.
        /// </summary>
        private readonly VeiVeiculoModulo veiculoModulo;

        public RenIntegracaoRenewApplicationModulo()
        {
            veiculoModulo = new VeiVeiculoModulo(DbContext);
            // Without company and dealer, the Renew module is built with its parameterless
            // constructor.
            renewVehicles = new RenIntegracaoRenewVeihiclesModulo();
        }

        public RenIntegracaoRenewApplicationModulo(int empresa, int revenda)
        {
            veiculoModulo = new VeiVeiculoModulo(DbContext);
            // Same as the default constructor except that empresa and revenda are handed to the
            // Renew module.
            renewVehicles = new RenIntegracaoRenewVeihiclesModulo(empresa, revenda);
        }


        /// <summary>
        /// Transmite os veiculos para o site Renew.
        /// </summary>
        /// <returns></returns>
        public bool TransmitirVeiculosRenew(bool integrarDesabilitado = false)
        {
            // Starts false, so with no parameter sets the method reports that nothing was
            // integrated.
            var integracaoRealizada = false;
            foreach (var parametro in renewVehicles.Parametros)
            {
                // Selects the set on the Renew module before IniciaIntegracao checks
                // IntegracaoAtiva and sends vehicles for it.
                renewVehicles.SetParametroRdcs(parametro);
                integracaoRealizada = IniciaIntegracao(parametro, integrarDesabilitado);
            }
            return integracaoRealizada;
        }

        /// <summary>
        /// Carrega a lista de veículos e passa para a requisição da api da Renew.
        /// Caso a integração retorne verdadeiro atualizamos os dados de integração do veículo web na tabela VEI_VEICULOWEB.
        /// Depois fazemos a verificação de fotos do veiculo, caso a integração seja verdadeira atualizamos na tabela VEI_VEICULOWEB_FOTOS_{IDWEB}.
        /// </summary>
        /// <param name="parametros"></param>
        /// <param name="integrarDesabilitado">Usado para integrar parametros com status "Inativo"</param>
        /// <returns></returns>
        private bool IniciaIntegracao(RenewIntegrationConfigModel parametros, bool integrarDesabilitado = false)
        {
            // Starts true, so a set that is inactive and not forced, or that has no available
            // vehicles, counts as success.
            var integracaoRealizada = true;
            // integrarDesabilitado forces sending even when the selected set is not active.
            if (renewVehicles.IntegracaoAtiva || integrarDesabilitado)
            {
                // Uses the default naoIntegradosWebServices value of true for the stock query.
                var listaVeiculos = ObterListaVeiculosEmEstoqueDisponivelParaVenda(parametros.Empresa, parametros.Revenda);

                foreach (var veiculo in listaVeiculos)
                {
                    // Optional items are looked up by the chassis, company and model of the stock
                    // record, with Empresa converted through ToInt.
                    var listaOpcionais = ObterOpcionaisModelo(new ProcuraVeiculoResult { Chassi = veiculo.Chassi, Empresa = veiculo.Empresa.ToInt(), Modelo = veiculo.Modelo });
                    // The API key is company and vehicle code joined by an underscore; for
                    // example, Empresa 3 and Veiculo "A10" give "3_A10". The same key is used for
                    // the photo calls.
                    var identificadorVeiculoApi = GetIdentificador(veiculo);

                    // Runs before sending so the vehicle payload carries a computed web price when
                    // none was stored.
                    AtualizaPrecoWeb(parametros, veiculo);

                    // False when the Renew module reported errors for this send; in that case the
                    // photo step is skipped for this vehicle.
                    integracaoRealizada = EnviarVeiculosPortalRenew(parametros, veiculo, listaOpcionais);

                    if (integracaoRealizada)
                    {
                        // A photo failure is caught so the loop continues with the next vehicle;
                        // it only turns the result to false.
                        try
                        {
                            EnviarFotosVeiculos(veiculo, identificadorVeiculoApi);
                        }
                        catch (Exception)
                        {
                            integracaoRealizada = false;
                        }
                    }
                }
                // The overall send log is written once per parameter set, and only when at least
                // one vehicle was listed.
                if (listaVeiculos.Count > 0)
                {
                    renewVehicles.RegistraLogEnviosTotais();
                }
            }
            return integracaoRealizada;
        }
        /// <summary>
        /// Fills WebValComTaxas in place on the stock record when it is zero or negative; a
        /// positive stored price is left untouched.
        /// </summary>
        private void AtualizaPrecoWeb(RenewIntegrationConfigModel lista, EstoqueDisponivelVendaModel veiculo)
        {
            if (veiculo.WebValComTaxas <= 0)
            {
                // Stock parameters of the set's company and dealer are loaded; each of the last
                // two arguments below is true when the parameter's text equals the description of
                // EnumSimNao.Nao.
                var parametros = new VeiParametroModulo().BuscaParametrosEstoque(lista.Empresa, lista.Revenda, true);
                // The sale price is computed for the current UTC time and converted to double
                // before being stored on the record.
                veiculo.WebValComTaxas = new VeiculoCompartilhadoModulo()
                    .CalculoValorVenda(
                        lista.Empresa, lista.Revenda, null,
                        veiculo.Veiculo, DateTime.UtcNow,
                        parametros.UtilizaPrecoEdicao.ToString() == EnumSimNao.Nao.ObterDescricao(),
                        parametros.UtilizaPrecoPacote.ToString() == EnumSimNao.Nao.ObterDescricao()).ToDouble();
            }
        }

        /// <summary>
        /// Tenta integrar as fotos do veículo através da api renew
        /// </summary>
        /// <param name="veiculo"></param>
        /// <param name="identificadorVeiculoApi"></param>
        private void EnviarFotosVeiculos(EstoqueDisponivelVendaModel veiculo, string identificadorVeiculoApi)
        {
            // Loads the stored photo bytes, their statuses and their Renew ids for this vehicle.
            var modelFotosBanco = BuscarFotosVeiculoBanco(veiculo.Empresa.ToInt(), veiculo.Veiculo);

            // Photos are processed only when the record is flagged "S"; any other value, including
            // null, leaves them alone.
            if (modelFotosBanco.PossuiRegistroWebParaAtualizar == "S")
            {
                IniciaProcessoAssetsRenew(identificadorVeiculoApi, modelFotosBanco);
            }
        }

        /// <summary>
        /// Verifica os estados das fotos, caso esteja como "E" ou "A" deleta e envia novamente.
        /// </summary>
        /// <param name="identificadorVeiculoApi"></param>
        /// <param name="modelFotosBanco"></param>
        private void IniciaProcessoAssetsRenew(string identificadorVeiculoApi, FotosVeiculoModel modelFotosBanco)
        {
            // Deletion runs first: a slot it clears has its id and status set to null, which makes
            // it eligible for the upload that follows.
            DeletarAssetsRenew(identificadorVeiculoApi, ref modelFotosBanco);
            EnviarAssetsRenew(identificadorVeiculoApi, modelFotosBanco);
        }

        /// <summary>
        /// Accepts either stock model; any other object yields an empty string.
        /// </summary>
        private string GetIdentificador(object veiculo)
        {
            var id = "";
            switch (veiculo)
            {
                case EstoqueDisponivelVendaModel estoqueDisponivelVendaModel:
                    id = estoqueDisponivelVendaModel.Empresa + "_" + estoqueDisponivelVendaModel.Veiculo;
                    break;
                case EstoqueIndisponivelVendaModel _:
                    id = ((EstoqueIndisponivelVendaModel)veiculo).Empresa + "_" + ((EstoqueIndisponivelVendaModel)veiculo).Veiculo;
                    break;
            }
            return id;
        }

        /// <summary>
        /// Position is the slot index sent to the API: 0 front, 1 rear, 2 side and 3 interior, as
        /// EnviarAssetsRenew uses it. Convert.ToBase64String throws on a null array.
        /// </summary>
        private FotoRenewFiltroModel CriaModelFiltroRenewAssets(string identificadorVeiculoApi, byte[] foto, int posicaoApi)
        {
            return new FotoRenewFiltroModel
            {
                Position = posicaoApi,
                Identificacao = identificadorVeiculoApi,
                ArquivoBase64 = Convert.ToBase64String(foto)
            };
        }

        /// <summary>
        /// Verifica se as fotos demonstram alguma informacao de integração, caso esteja tentamos envia-las para o renew e atualizamos na tabela o status.
        /// </summary>
        /// <param name="identificadorVeiculoApi"></param>
        /// <param name="fotos"></param>
        private void EnviarAssetsRenew(string identificadorVeiculoApi, FotosVeiculoModel fotos)
        {
            // Set when at least one upload succeeded; only then are statuses saved and ids
            // fetched.
            var atualizaIdsFotos = false;

            // Each slot is sent independently; a failed upload leaves its status unchanged, so the
            // slot stays eligible on a later run.
            if (StatusFotoElegivelIntegrar(fotos.StatusFotoFrente))
            {
                var respostaFrente = renewVehicles.EnviarFotosVeiculosRenew(EnumListaOperacoesIntegracaoRenew.Assets, CriaModelFiltroRenewAssets(identificadorVeiculoApi, fotos.FotoFrente, 0));

                if (respostaFrente)
                {
                    // "I" marks the slot as integrated, so StatusFotoElegivelIntegrar rejects it
                    // on later runs.
                    fotos.StatusFotoFrente = "I";
                    atualizaIdsFotos = true;
                }
            }

            if (StatusFotoElegivelIntegrar(fotos.StatusFotoTraseira))
            {
                var respostaTraseira = renewVehicles.EnviarFotosVeiculosRenew(EnumListaOperacoesIntegracaoRenew.Assets, CriaModelFiltroRenewAssets(identificadorVeiculoApi, fotos.FotoTraseira, 1));

                if (respostaTraseira)
                {
                    fotos.StatusFotoTraseira = "I";
                    atualizaIdsFotos = true;
                }
            }

            if (StatusFotoElegivelIntegrar(fotos.StatusFotoLateral))
            {
                var respostaLateral = renewVehicles.EnviarFotosVeiculosRenew(EnumListaOperacoesIntegracaoRenew.Assets, CriaModelFiltroRenewAssets(identificadorVeiculoApi, fotos.FotoLateral, 2));

                if (respostaLateral)
                {
                    fotos.StatusFotoLateral = "I";
                    atualizaIdsFotos = true;
                }
            }

            if (StatusFotoElegivelIntegrar(fotos.StatusFotoInterna))
            {
                var respostaInterna = renewVehicles.EnviarFotosVeiculosRenew(EnumListaOperacoesIntegracaoRenew.Assets, CriaModelFiltroRenewAssets(identificadorVeiculoApi, fotos.FotoInterna, 3));

                if (respostaInterna)
                {
                    fotos.StatusFotoInterna = "I";
                    atualizaIdsFotos = true;
                }
            }

            // Statuses are saved before ids are fetched; AtualizarIdsFotos then writes the ids
            // through SalvarIdFoto.
            if (atualizaIdsFotos)
            {
                SalvarStatusFoto(fotos);
                AtualizarIdsFotos(identificadorVeiculoApi, ref fotos);
            }
        }

        private bool StatusFotoElegivelIntegrar(string status)
        {
            // A status is eligible when it is null or empty or contains any character other than
            // 'I'. For example, null, "E" and "A" are eligible, but "I" is not.
            return string.IsNullOrEmpty(status) || status.Any(x => x != 'I');
        }

        /// <summary>
        /// Tenta deletar as fotos para atualizarmos na api da Renew.
        /// </summary>
        /// <param name="identificadorVeiculoApi"></param>
        /// <param name="modelFotosBanco"></param>
        private void DeletarAssetsRenew(string identificadorVeiculoApi, ref FotosVeiculoModel modelFotosBanco)
        {
            if (DeletarFotoFrente(identificadorVeiculoApi, ref modelFotosBanco)
                || DeletarFotoTraseira(identificadorVeiculoApi, ref modelFotosBanco)
                || DeletarFotoLateral(identificadorVeiculoApi, ref modelFotosBanco)
                || DeletarFotoInterna(identificadorVeiculoApi, ref modelFotosBanco))
            {
                // Persists the nulled id and status fields through SalvarIdFoto.
                SalvarIdFoto(modelFotosBanco);
            }
        }

        /// <summary>
        /// Returns true only when the interior slot was "E" or "A" and the API confirmed deletion
        /// of its stored id; the id and status are then nulled in the caller's model.
        /// </summary>
        private bool DeletarFotoInterna(string identificadorVeiculoApi, ref FotosVeiculoModel modelFotosBanco)
        {
            var atualizaIdsFotos = false;

            if (modelFotosBanco.StatusFotoInterna == "E" || modelFotosBanco.StatusFotoInterna == "A")
            {
                var deletarFotoInterna = renewVehicles.DeletarFotosVeiculosRenew(EnumListaOperacoesIntegracaoRenew.Assets, identificadorVeiculoApi, modelFotosBanco.IdFotoInterna);

                if (deletarFotoInterna)
                {
                    modelFotosBanco.IdFotoInterna = null;
                    modelFotosBanco.StatusFotoInterna = null;
                    atualizaIdsFotos = true;
                }
            }

            return atualizaIdsFotos;
        }

        /// <summary>
        /// Same rule as the interior slot, applied to the side photo id and status.
        /// </summary>
        private bool DeletarFotoLateral(string identificadorVeiculoApi, ref FotosVeiculoModel modelFotosBanco)
        {
            var atualizaIdsFotos = false;

            if (modelFotosBanco.StatusFotoLateral == "E" || modelFotosBanco.StatusFotoLateral == "A")
            {
                var deletarFotoLateral = renewVehicles.DeletarFotosVeiculosRenew(EnumListaOperacoesIntegracaoRenew.Assets, identificadorVeiculoApi, modelFotosBanco.IdFotoLateral);

                if (deletarFotoLateral)
                {
                    modelFotosBanco.IdFotoLateral = null;
                    modelFotosBanco.StatusFotoLateral = null;
                    atualizaIdsFotos = true;
                }
            }

            return atualizaIdsFotos;
        }

        /// <summary>
        /// Same rule as the interior slot, applied to the rear photo id and status.
        /// </summary>
        private bool DeletarFotoTraseira(string identificadorVeiculoApi, ref FotosVeiculoModel modelFotosBanco)
        {
            var atualizaIdsFotos = false;

            if (modelFotosBanco.StatusFotoTraseira == "E" || modelFotosBanco.StatusFotoTraseira == "A")
            {
                var deletarFotoTraseira = renewVehicles.DeletarFotosVeiculosRenew(EnumListaOperacoesIntegracaoRenew.Assets, identificadorVeiculoApi, modelFotosBanco.IdFotoTraseira);

                if (deletarFotoTraseira)
                {
                    modelFotosBanco.IdFotoTraseira = null;
                    modelFotosBanco.StatusFotoTraseira = null;
                    atualizaIdsFotos = true;
                }
            }

            return atualizaIdsFotos;
        }

        /// <summary>
        /// Same rule as the interior slot, applied to the front photo id and status.
        /// </summary>
        private bool DeletarFotoFrente(string identificadorVeiculoApi, ref FotosVeiculoModel modelFotosBanco)
        {
            var atualizaIdsFotos = false;

            if (modelFotosBanco.StatusFotoFrente == "E" || modelFotosBanco.StatusFotoFrente == "A")
            {
                var deletarFotoFrente = renewVehicles.DeletarFotosVeiculosRenew(EnumListaOperacoesIntegracaoRenew.Assets, identificadorVeiculoApi, modelFotosBanco.IdFotoFrente);

                if (deletarFotoFrente)
                {
                    modelFotosBanco.IdFotoFrente = null;
                    modelFotosBanco.StatusFotoFrente = null;
                    atualizaIdsFotos = true;
                }
            }

            return atualizaIdsFotos;
        }



        /// <summary>
        /// Após enviar as fotos para a api da Renew, batemos na api para retornar os ids da Renew, para salvarmos na tabela VEI_VEICULOWEB_FOTOS_{IDWEB}.
        /// </summary>
        /// <param name="identificadorVeiculoApi"></param>
        /// <param name="modelFotos"></param>
        private void AtualizarIdsFotos(string identificadorVeiculoApi, ref FotosVeiculoModel modelFotos)
        {
            // Only the response is used; the second tuple element is discarded, and a null
            // response leaves the model and database unchanged.
            var (buscarVeiculoResponse, _) = renewVehicles.BuscarFotosVeiculosRenew(EnumListaOperacoesIntegracaoRenew.Assets, identificadorVeiculoApi);

            if (buscarVeiculoResponse != null)
            {
                // Copied to a local because a lambda cannot capture a ref parameter.
                var fotosModel = modelFotos;
                // Picks the first returned asset whose id is not already stored in any slot, but
                // only when the front slot has no id yet and has photo bytes; otherwise the result
                // is null.
                var idFrente = buscarVeiculoResponse.Assets.Find(item => fotosModel.IdFotoFrente.IsNullOrEmpty() && !ValidarIdJaExistente(item.AssetId, fotosModel) && !fotosModel.FotoFrente.IsNullOrEmpty())?.AssetId;
                var idTraseira = buscarVeiculoResponse.Assets.Find(item => fotosModel.IdFotoTraseira.IsNullOrEmpty() && !ValidarIdJaExistente(item.AssetId, fotosModel) && !fotosModel.FotoTraseira.IsNullOrEmpty())?.AssetId;
                var idLateral = buscarVeiculoResponse.Assets.Find(item => fotosModel.IdFotoLateral.IsNullOrEmpty() && !ValidarIdJaExistente(item.AssetId, fotosModel) && !fotosModel.FotoLateral.IsNullOrEmpty())?.AssetId;
                var idInterna = buscarVeiculoResponse.Assets.Find(item => fotosModel.IdFotoInterna.IsNullOrEmpty() && !ValidarIdJaExistente(item.AssetId, fotosModel) && !fotosModel.FotoInterna.IsNullOrEmpty())?.AssetId;

                // Only non-empty ids overwrite a slot, so slots without a match keep their current
                // value.
                if (!string.IsNullOrEmpty(idFrente))
                {
                    modelFotos.IdFotoFrente = idFrente;
                }
                if (!string.IsNullOrEmpty(idTraseira))
                {
                    modelFotos.IdFotoTraseira = idTraseira;
                }
                if (!string.IsNullOrEmpty(idLateral))
                {
                    modelFotos.IdFotoLateral = idLateral;
                }
                if (!string.IsNullOrEmpty(idInterna))
                {
                    modelFotos.IdFotoInterna = idInterna;
                }

                // The ids are saved whenever the API returned any asset, even if no slot changed.
                if (buscarVeiculoResponse.Assets.Count > 0)
                {
                    SalvarIdFoto(modelFotos);
                }
            }
        }

        /// <summary>
        /// Verifica se o id já está atribuído a alguma das fotos.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="modelFotos"></param>
        /// <returns></returns>
        private bool ValidarIdJaExistente(string id, FotosVeiculoModel modelFotos)
        {
            // Empty slots are skipped; a slot counts when its stored id contains the given id as a
            // substring.
            return (!modelFotos.IdFotoFrente.IsNullOrEmpty() && modelFotos.IdFotoFrente.Contains(id)) ||
                   (!modelFotos.IdFotoTraseira.IsNullOrEmpty() && modelFotos.IdFotoTraseira.Contains(id)) ||
                   (!modelFotos.IdFotoLateral.IsNullOrEmpty() && modelFotos.IdFotoLateral.Contains(id)) ||
                   (!modelFotos.IdFotoInterna.IsNullOrEmpty() && modelFotos.IdFotoInterna.Contains(id));
        }

        /// <summary>
        /// Tenta realizar a integração:
        /// Envia os veiculos.
        /// Caso não ocorra erros, atualiza o status de Integração na tabela VEI_VEICULOWEB.
        /// </summary>
        /// <param name="veiculo"></param>
        /// <param name="opcionais"></param>
        private bool EnviarVeiculosPortalRenew(RenewIntegrationConfigModel lista, EstoqueDisponivelVendaModel veiculo, List<OpcionalModel> opcionais)
        {
            // The outcome of the send is read afterwards from HouveErrosNaExecucaoAtual rather
            // than from a return value.
            renewVehicles.EnviarVeiculosRenew(EnumListaOperacoesIntegracaoRenew.Veihicles, veiculo, opcionais);

            if (!renewVehicles.HouveErrosNaExecucaoAtual)
            {
                // On success, the web integration row is inserted and its date updated using the
                // set's company rather than the vehicle's own Empresa field.
                veiculoModulo.InsereIntegracaoWebVeiculo(lista.Empresa, veiculo.Veiculo);
                veiculoModulo.AtualizaDataIntegracaoWebVeiculo(new ProcuraVeiculoResult { Empresa = lista.Empresa, Veiculo = veiculo.Veiculo });
            }

            return !renewVehicles.HouveErrosNaExecucaoAtual;
        }

        /// <summary>
        /// Limpa os veículos na renew e na tabela VEI_VEICULOWEB.
        /// </summary>
        /// <param name="verificarDisponibilidadeEstoque"></param>
        /// <param name="integrarDesabilitado">Usado para integrar parametros com status "Inativo"</param>
        /// <returns></returns>
        public bool LimparVeiculosIndisponiveis(bool verificarDisponibilidadeEstoque = true, bool integrarDesabilitado = false)
        {
            // Starts true, so with no sets or no unavailable vehicles the cleanup reports success.
            var limpoComSucesso = true;
            foreach (var parametro in renewVehicles.Parametros)
            {
                // Selects the set before IntegracaoAtiva is checked and the removal calls are
                // made.
                renewVehicles.SetParametroRdcs(parametro);

                if (renewVehicles.IntegracaoAtiva || integrarDesabilitado)
                {
                    // verificarDisponibilidadeEstoque is passed straight through to the query.
                    var listaVeiculos = ObterListaVeiculosIndisponivelParaVenda(
                        parametro.Empresa,
                        parametro.Revenda,
                        verificarDisponibilidadeEstoque
                    );
                    foreach (var veiculo in listaVeiculos)
                    {
                        limpoComSucesso = LimparIntegracaoWeb(parametro, veiculo);
                    }
                }
            }
            return limpoComSucesso;
        }
        /// <summary>
        /// Realiza a busca para verificar se o veículo não esta na api da Renew, caso sim apaga.
        /// </summary>
        /// <param name="lista"></param>
        /// <param name="veiculo"></param>
        private bool LimparIntegracaoWeb(RenewIntegrationConfigModel lista, EstoqueIndisponivelVendaModel veiculo)
        {
            // Uses the same underscore key as when sending, so the removal targets the published
            // vehicle.
            var identificadorVeiculoApi = GetIdentificador(veiculo);
            bool integracaoRealizada;
            try
            {
                // Deletion is attempted only when the search finds the vehicle, because && skips
                // ExcluirVeiculoRenew otherwise; the local record is cleared only when both calls
                // return true.
                if (renewVehicles.BuscarVeiculosRenew(EnumListaOperacoesIntegracaoRenew.Veihicles, identificadorVeiculoApi) &&
                    renewVehicles.ExcluirVeiculoRenew(EnumListaOperacoesIntegracaoRenew.Veihicles, identificadorVeiculoApi))
                {
                    integracaoRealizada = true;
                    veiculoModulo.LimparIntegracaoWeb(new ProcuraVeiculoResult { Empresa = lista.Empresa, Veiculo = veiculo.Veiculo });
                }
                else
                {
                    // A vehicle not found on Renew also yields false, and its local record is
                    // kept.
                    integracaoRealizada = false;
                }
            }
            catch (Exception)
            {
                // Any exception from the API or the database turns the result for this vehicle
                // into false.
                integracaoRealizada = false;
            }
            return integracaoRealizada;
        }


        /// <summary>
        /// Busca as informações da lista de veículos web para a parte web
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public List<VeiConsultaVeiculoModel> ObterInformacoesListaVeiConsultaVeiculo(VeiFiltroConsultaVeiculoModel filtro)
        {
            // Plain pass-through to veiculoModulo.
            return veiculoModulo.ObterInformacoesListaVeiConsultaVeiculo(filtro);
        }

        /// <summary>
        /// Atualiza os status das fotos do veículo para a web.
        /// </summary>
        /// <param name="modelFotos"></param>
        public void SalvarStatusFoto(FotosVeiculoModel modelFotos)
        {
            veiculoModulo.AtualizarStatusFotosWebVeiculo(modelFotos);
        }

        /// <summary>
        /// Busca os veiculos disponiveis para venda para integração
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="naoIntegradosWebServices"></param>
        /// <returns></returns>
        public List<EstoqueDisponivelVendaModel> ObterListaVeiculosEmEstoqueDisponivelParaVenda(int empresa, int revenda, bool naoIntegradosWebServices = true)
        {
            // Defaults to naoIntegradosWebServices = true, which is the form IniciaIntegracao
            // relies on.
            return veiculoModulo.ObterListaVeiculosEmEstoqueDisponivelParaVenda(empresa, revenda, naoIntegradosWebServices);
        }
        /// <summary>
        /// Busca a lista de opcionais com no do pacote caso possua.
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public List<OpcionalModel> ObterOpcionaisModelo(ProcuraVeiculoResult filtro)
        {
            return veiculoModulo.ObterOpcionaisModelo(filtro);
        }

        /// <summary>
        /// Busca a lista de veiculos indisponiveis para limpeza de integração
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="verificarDisponibilidadeEstoque"></param>
        /// <returns></returns>
        public List<EstoqueIndisponivelVendaModel> ObterListaVeiculosIndisponivelParaVenda(int empresa, int revenda, bool verificarDisponibilidadeEstoque = true)
        {
            return veiculoModulo.ObterListaVeiculosIndisponivelParaVenda(empresa, revenda, verificarDisponibilidadeEstoque);
        }

        /// <summary>
        /// Busca as fotos dos veiculos de acordo com a empresa e veiculo
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="veiculo"></param>
        /// <returns></returns>
        public FotosVeiculoModel BuscarFotosVeiculoBanco(int empresa, string veiculo)
        {
            // Returns the model whose PossuiRegistroWebParaAtualizar flag and per-slot statuses
            // drive EnviarFotosVeiculos.
            return veiculoModulo.RetornaFotosVeiculo(empresa, veiculo);
        }

        /// <summary>
        /// Insere os ids das fotos enviadas para a api da renew.
        /// </summary>
        /// <param name="modelFotos"></param>
        public void SalvarIdFoto(FotosVeiculoModel modelFotos)
        {
            // Called both after deletions and after ids are read back, so it writes the ids and
            // statuses present in the model at that moment.
            veiculoModulo.SalvaIdWebFotosVeiculo(modelFotos);
        }

        /// <summary>
        /// Busca os dados informado na tabela para integração.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="tipoVeiculo"></param>
        /// <returns></returns>
        public IEnumerable<VeiIntegracaoVeiculosConsultaDadosModel> ConsultaDadosIntegracaoVeiculos(int empresa, int revenda, string tipoVeiculo)
        {
            var integracaoVeiculos = veiculoModulo.IntegracaoVeiculosConsultaDados(empresa, revenda, tipoVeiculo);

            // A null result from the query becomes an empty array, so callers never receive null.
            if (integracaoVeiculos is null)
            {
                return Array.Empty<VeiIntegracaoVeiculosConsultaDadosModel>();
            }

            foreach (var integracaoVeiculo in integracaoVeiculos)
            {
                // The warranty type is chosen from current km and years of use; when no value is
                // returned, the record's TipoGarantia stays as loaded.
                var tipoGarantia = renewVehicles.SelecionaTipoGarantia(integracaoVeiculo.KmAtual, integracaoVeiculo.TempoDeUsoAnos);
                if (tipoGarantia.HasValue)
                {
                    // Only the first element of the returned tuple is stored on the record.
                    integracaoVeiculo.TipoGarantia = tipoGarantia.Value.Item1;
                }
            }
            return integracaoVeiculos;
        }

        /// <summary>
        /// Atualiza o model VeiVeiculoIntegracaoModel
        /// </summary>
        /// <param name="veiVeiculoIntegracao"></param>
        public void IntegracaoVeiculosConsultaDados(List<VeiVeiculoIntegracaoModel> veiVeiculoIntegracao)
        {
            // All updates share one transaction and are committed together only after every item
            // succeeded.
            var transacao = DbContext.IniciaTransacao();
            try
            {
                foreach (var item in veiVeiculoIntegracao)
                {
                    veiculoModulo.AtualizaIntegracaoPortalWebVeiculo(item, transacao);
                }

                transacao.Commit();
            }
            catch (Exception)
            {
                // Any failure rolls back every item in the list and rethrows the original
                // exception.
                transacao.Rollback();
                throw;
            }
        }
    }
}
