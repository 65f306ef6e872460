/*
 * Handles the web-integration record of a vehicle's photos, the blocking and reservation state of
 * a vehicle, the e-commerce price rules and the field settings of the vehicle maintenance screen.
 * The three photo helpers compare the stored photo bytes with the incoming ones and pass a SET
 * fragment to AtualizaStatus, which runs one UPDATE on VEI_VEICULO_INTEGRACAO keyed by Empresa and
 * Veiculo. CancelarReserva, ObterInputVisiveisMntVeiculos and ControlaCamposECommerce branch on
 * the dealer's brand code and on dealer parameters, so the same request can touch several modules.
 * ObterInputVisiveisMntVeiculos sets screen flags first and then lets ControlaCamposECommerce
 * overwrite some of them, so the order of those steps decides the returned values. The last two
 * methods build SQL with the date written into the text and take an optional transaction from the
 * caller.
 */
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Chrysler;
using MelveLin.DTO.Models.Fabrica.Ford;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.ExceptionManager;
using static Dapper.SqlMapper;
using MelveLin.Utils;
using MelveLin.DTO.Interfaces.Mobile;
using MelveLin.Fabrica.Renault.Modulo;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiVeiculoModulo : BaseModulo, IVeiVeiculoModulo
    {
        /// <summary>
        /// Compares the side photo and records at most one status change. Stored null and new
        /// non-null (an empty array counts) sets the status to NULL. Stored present and new null or
        /// empty sets 'E'. Stored present and new bytes different sets 'A'. Both null, or identical
        /// bytes, leaves the row untouched. The second branch must come before the third, because
        /// SequenceEqual would throw on a null argument.
        /// </summary>
        private void AtualizarFotosLateral(FotosVeiculoModel model, FotosVeiculoModel fotosAtuais)
        {
            if (fotosAtuais.FotoLateral == null && model.FotoLateral != null)
            {
                AtualizaStatus(model, ", STATUS_FOTO_LATERAL = NULL");
            }
            else if (fotosAtuais.FotoLateral != null && (model.FotoLateral == null || model.FotoLateral.Length == 0))
            {
                AtualizaStatus(model, ", STATUS_FOTO_LATERAL = 'E' ");
            }
            else if (fotosAtuais.FotoLateral != null && !fotosAtuais.FotoLateral.SequenceEqual(model.FotoLateral))
            {
                AtualizaStatus(model, ", STATUS_FOTO_LATERAL = 'A' ");
            }
        }

        /// <summary>
        /// Same three-case rule as AtualizarFotosLateral, applied to the rear photo and
        /// STATUS_FOTO_TRASEIRA. For example, stored bytes {1,2} and new bytes {1,3} fail
        /// SequenceEqual, so the third branch writes 'A'.
        /// </summary>
        private void AtualizarFotosTraseira(FotosVeiculoModel model, FotosVeiculoModel fotosAtuais)
        {
            if (fotosAtuais.FotoTraseira == null && model.FotoTraseira != null)
            {
                AtualizaStatus(model, ", STATUS_FOTO_TRASEIRA = NULL");
            }
            else if (fotosAtuais.FotoTraseira != null && (model.FotoTraseira == null || model.FotoTraseira.Length == 0))
            {
                AtualizaStatus(model, ", STATUS_FOTO_TRASEIRA = 'E' ");
            }
            else if (fotosAtuais.FotoTraseira != null && !fotosAtuais.FotoTraseira.SequenceEqual(model.FotoTraseira))
            {
                AtualizaStatus(model, ", STATUS_FOTO_TRASEIRA = 'A'");
            }
        }

        /// <summary>
        /// Same three-case rule for the front photo and STATUS_FOTO_FRENTE. A stored photo with an
        /// incoming zero-length array counts as removed and gets 'E', not 'A'.
        /// </summary>
        private void AtualizarFotosFrente(FotosVeiculoModel model, FotosVeiculoModel fotosAtuais)
        {
            if (fotosAtuais.FotoFrente == null && model.FotoFrente != null)
            {
                AtualizaStatus(model, ", STATUS_FOTO_FRENTE = NULL");
            }
            else if (fotosAtuais.FotoFrente != null && (model.FotoFrente == null || model.FotoFrente.Length == 0))
            {
                AtualizaStatus(model, ", STATUS_FOTO_FRENTE = 'E' ");
            }
            else if (fotosAtuais.FotoFrente != null && !fotosAtuais.FotoFrente.SequenceEqual(model.FotoFrente))
            {
                AtualizaStatus(model, ", STATUS_FOTO_FRENTE = 'A' ");
            }
        }

        /// <summary>
        /// The fragment must start with a comma, because it is placed right after the first SET
        /// assignment. Every call also clears DTA_ULTIMA_INTEGRACAO_WEB, together with the status
        /// column named in the fragment.
        /// </summary>
        private void AtualizaStatus(FotosVeiculoModel model, string atualizaStatus)
        {
            // Only the status fragment is inserted as text. Empresa and Veiculo are bound from the
            // model's properties, since nameof produces the parameter names ":Empresa" and
            // ":Veiculo".
            var sql = @$"UPDATE VEI_VEICULO_INTEGRACAO SET DTA_ULTIMA_INTEGRACAO_WEB = NULL {atualizaStatus} WHERE EMPRESA = :{nameof(FotosVeiculoModel.Empresa)} and VEICULO = :{nameof(FotosVeiculoModel.Veiculo)}";
            DbContext.Execute(sql, model);
        }

        /// <summary>
        /// Writes all four photo ids from the model in one statement. A null id in the model stores
        /// NULL in its column, so the caller must fill every id it wants to keep.
        /// </summary>
        public void SalvaIdWebFotosVeiculo(FotosVeiculoModel model)
        {
            var sql = $@"UPDATE VEI_VEICULO_INTEGRACAO SET 
                                ID_FOTO_FRENTE       = :{nameof(FotosVeiculoModel.IdFotoFrente)},
                                ID_FOTO_TRASEIRA     = :{nameof(FotosVeiculoModel.IdFotoTraseira)},
                                ID_FOTO_LATERAL      = :{nameof(FotosVeiculoModel.IdFotoLateral)},
                                ID_FOTO_INTERNA      = :{nameof(FotosVeiculoModel.IdFotoInterna)}                                
                        WHERE EMPRESA = :{nameof(FotosVeiculoModel.Empresa)} and VEICULO = :{nameof(FotosVeiculoModel.Veiculo)} ";
            DbContext.Execute(sql, model);
        }
        /// <summary>
        /// Overwrites all four status columns with the model's values, including the interior photo
        /// status, which the comparison helpers above never change.
        /// </summary>
        public void AtualizarStatusFotosWebVeiculo(FotosVeiculoModel model)
        {
            var sql = $@"UPDATE VEI_VEICULO_INTEGRACAO SET 
                                STATUS_FOTO_FRENTE   = :{nameof(FotosVeiculoModel.StatusFotoFrente)},
                                STATUS_FOTO_TRASEIRA = :{nameof(FotosVeiculoModel.StatusFotoTraseira)},
                                STATUS_FOTO_LATERAL  = :{nameof(FotosVeiculoModel.StatusFotoLateral)},
                                STATUS_FOTO_INTERNA  = :{nameof(FotosVeiculoModel.StatusFotoInterna)}                                
                        WHERE EMPRESA = :{nameof(FotosVeiculoModel.Empresa)} and VEICULO = :{nameof(FotosVeiculoModel.Veiculo)} ";
            DbContext.Execute(sql, model);
        }

        /// <summary>
        /// Toggles the block. A vehicle already in the parameter's blocking situation is restored
        /// to its saved situation. Any other vehicle is moved to the blocking situation and its
        /// current situation is saved. Example: situation "D" with blocking situation "B" becomes
        /// "B" with "D" saved, and a second call restores "D" and clears the saved value.
        /// </summary>
        public string BloquearVeiculo(BloquearVeiculoRequest model)
        {
            var paramModel = new VeiParametroModulo().ObterVeiParametro(model.Empresa, model.Revenda);
            var veiculoModel = ObterVeiculo(model.Empresa, model.Veiculo);

            if (veiculoModel.Situacao == paramModel.SituacaoBloqueio)
            {
                // A blocked vehicle with no saved situation cannot be restored automatically, so
                // the call fails with status 412 and nothing is written.
                if (string.IsNullOrEmpty(veiculoModel.SituacaoDesbloqueio))
                {
                    throw new ExceptionManager.BeltaroException("Este veículo não pode ser desbloqueado. Será necessário alterar a situação manualmente.", null, 412);
                }

                var sql = $@"UPDATE VEI_VEICULO 
                         SET SITUACAO = :Situacao, 
                             SITUACAO_DESBLOQUEIO = NULL
                        WHERE EMPRESA = :Empresa AND VEICULO = :Veiculo ";
                DbContext.Execute(sql, new
                {
                    Empresa = model.Empresa,
                    Veiculo = model.Veiculo,
                    Situacao = veiculoModel.SituacaoDesbloqueio
                });

                return "Veículo desbloqueado com sucesso!";
            }
            else
            {
                // The current situation goes into SITUACAO_DESBLOQUEIO before it is replaced. That
                // saved value is the only thing the unblock branch can restore.
                var sql = $@"UPDATE VEI_VEICULO 
                         SET SITUACAO = :Situacao, 
                             SITUACAO_DESBLOQUEIO = :SituacaoDesbloqueio
                        WHERE EMPRESA = :Empresa AND VEICULO = :Veiculo ";
                DbContext.Execute(sql, new
                {
                    Empresa = model.Empresa,
                    Veiculo = model.Veiculo,
                    Situacao = paramModel.SituacaoBloqueio,
                    SituacaoDesbloqueio = veiculoModel.Situacao,
                });

                return "Veículo bloqueado com sucesso!";
            }
        }

        /// <summary>
        /// The order of steps is fixed. The reservation fields are cleared first, then the Drabetix
        /// e-commerce record is inserted, then the pre-reservation status is changed, and last the
        /// Chrysler/Jeep stock is updated. An exception in a later step is raised after the earlier
        /// writes have been issued.
        /// </summary>
        public void CancelarReserva(CancelarReservaRequest model)
        {
            // The vehicle is read before any update, so the situation check and the later new/used
            // and origin-dealer values reflect the state before the reservation is cleared.
            var veiculo = ObterVeiculo(model.Empresa, model.Veiculo);
            var paramVeiModel = new VeiParametroModulo().ObterVeiParametro(model.Empresa, model.Revenda);
            var marca = new GerRevendaModulo(model.Empresa, model.Revenda).Marca;

            //Cancelar reserva
            if (veiculo.Situacao != "VE")
            {
                // The request model itself is the parameter object, so its Empresa and Veiculo
                // properties bind to the placeholders.
                var sql = @"UPDATE VEI_VEICULO SET 
                                CLIENTE_RESERVA = NULL,
                                VENDEDOR_RESERVA = NULL, 
                                DTA_RESERVA = NULL,
                                DTA_FIM_RESERVA = NULL,
                                OBSERVACAO_RESERVA = NULL,
                                RESERVADO = 'N',
                                TIPO_RESERVA = NULL
                            WHERE EMPRESA = :Empresa 
                              AND VEICULO = :Veiculo ";
                DbContext.Execute(sql, model);

                //Drabetix
                if (marca == "NISS")
                {
                    InserirRegistroECommerce(model.Empresa, model.Revenda, model.Veiculo, TipoRegistroECommerce.Reserva);
                }

                // A non-empty result from the pre-reservation module is treated as an error
                // message and raised with status 412. By then the reservation fields are already
                // cleared and the e-commerce record may already be inserted.
                if (paramVeiModel.UtilizaPreReserva == 'S')
                {
                    var resultado = new VeiPreReservaModulo().AlteraStatusVeiculo(model.Empresa, model.Revenda, model.Usuario, model.Veiculo, StatusPreReserva.CANCELAR);
                    if (!string.IsNullOrEmpty(resultado))
                    {
                        throw new ExceptionManager.BeltaroException(resultado, null, 412);
                    }
                }
                
                // For the second brand code, the dealer's sales integration parameter must also be
                // enabled. The first brand code needs only the brand match.
                if (marca == "CHRY" ||
                   (marca == "JEEP" && new ChrParametroModulo().UtilizaSalesForceChr(model.Empresa, model.Revenda)))
                {
                    if (veiculo.NovoUsado == 'N')
                    {
                        // Only new vehicles ('N') update stock. The vehicle's own RevendaOrigem is
                        // used instead of the request's Revenda.
                        new FuncoesSalesForceChryslerBD().AtualizaEstoque(veiculo.Empresa, veiculo.RevendaOrigem, veiculo.Veiculo, OperacaoEstoque.Cancelca_Reserva);
                    }
                }
            }
            else
            {
                // Vehicles in situation "VE", which the message reports as sold, cannot have their
                // reservation cancelled. No update is made in that case.
                throw new ExceptionManager.BeltaroException("A reserva não pode ser cancelada. Situação do veículo está como Vendido.", null, 412);
            }

        }
        
        /// <summary>
        /// Calcula o valor da compra do veículo
        /// </summary>
        /// <param name="request">Modelo da solicitação de calcular o valor da compra do veículo</param>
        /// <returns>Valor da compra do veículo</returns>
        public decimal? CalculaValorCompra(CalculaValorCompraRequest request)
        {
            // Null values count as zero, so the result is never null despite the nullable return
            // type. Example: 50000 present value minus 2500 commission returns 47500, and a null
            // commission returns 50000.
            return (request.ValPresenteVenda.GetValueOrDefault() - request.ValComissaoConcessionaria.GetValueOrDefault());
        }
        
        /// <summary>
        /// Inserir e-commerce Drabetix
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="veiculo">Veículo</param>
        public void InserirEcommerceDrabetix(int empresa, int revenda, string veiculo)
        {
            // The parameter module is created before the brand check but is only queried for
            // dealers that pass it.
            var nisParamModulo = new NisParametroModulo();

            var marca = new GerRevendaModulo(empresa, revenda).Marca;
            // Both conditions are required: the dealer brand must be "NISS" and the Drabetix
            // e-commerce parameter must be 'S'.
            if (marca == "NISS")
            {
                if (nisParamModulo.UtilizaEcommerce(empresa, revenda) == 'S')
                {
                    // Uses the same record type, Reserva, that CancelarReserva inserts for the
                    // same brand.
                    InserirRegistroECommerce(empresa, revenda, veiculo, TipoRegistroECommerce.Reserva);
                }
            }
        }

        /// <summary>
        /// Obtém o preço do E-Commerce da ficha evtanix Drabetix
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="chassi">Chassi</param>
        public decimal? GetPrecoECommerceDrabetix(int empresa, string chassi)
        {
            // The price comes from the color/model entry that matches the vehicle's model and
            // color and the model and manufacture years of the follow-up record with the same
            // chassis. With no matching row the scalar is null.
            var sql = @"SELECT VMC.PRECO_PUBLICO 
                       FROM VEI_VEICULO VV 
                      INNER JOIN OFI_FICHA_SEGUIMENTO OFS 
                         ON (OFS.CHASSI = VV.CHASSI) 
                      INNER JOIN VEI_MODELO_COR VMC 
                         ON (VMC.EMPRESA = VV.EMPRESA 
                         AND VMC.MODELO = VV.MODELO 
                         AND VMC.COR = VV.COR 
                         AND VMC.ANO_MODELO = OFS.ANO_MODELO 
                         AND VMC.ANO_FABRICACAO = OFS.ANO_FABRICACAO) 
                       WHERE VV.EMPRESA = :empresa
                         AND VV.CHASSI = :chassi ";

            // ExecuteScalar returns the first column of the first row, so if several follow-up
            // records match, only one price is used.
            return DbContext.ExecuteScalar<decimal?>(sql, new { empresa, chassi });
        }

        /// <summary>
        /// Valida o preço E-Commerce da Drabetix
        /// </summary>
        /// <param name="request">Modelo da solicitação de Valida o preço E-Commerce da Drabetix</param>
        /// <returns>Se o preço do E-Commerce da Drabetix for válido</returns>
        public bool ValidaPrecoECommerceDrabetix(ValidaPrecoECommerceDrabetixDrabetixRequest request)
        {
            // Returns true whenever no check throws. Any failed check ends the call with a 412
            // exception instead of returning false.
            bool retorno = true;
            ObterVeiculo(request.Empresa, request.Veiculo);
            var nisParamModulo = new NisParametroModulo();

            // A null e-commerce price skips every check and returns true.
            if (request.PrecoEcommerce != null)
            {
                decimal? per_min_preco_ecommerce = nisParamModulo.ObterPerMinPrecoEcommerce(request.Empresa, request.Revenda);

                decimal? precoFichaEvtanix = this.GetPrecoECommerceDrabetix(request.Empresa, request.Chassi);

                // The minimum is the given percentage of the follow-up-record price. Example:
                // price 80000 and percentage 90 give 800 * 90 = 72000. A null percentage makes the
                // minimum null, and the later "<" comparison against null is false, so the minimum
                // check then never fails.
                decimal? vlMinimo = ((precoFichaEvtanix ?? 0) / 100) * (per_min_preco_ecommerce);

                #region "Validação preço E-Commerce Drabetix"
                // A null price becomes -1 and counts as missing, so the vehicle must have a
                // follow-up record with a matching color/model entry before the price can be
                // validated.
                if ((precoFichaEvtanix ?? -1) == -1)
                {
                    var msg = @"Atenção: Veículo não possui Ficha Evtanix cadastrada.";
                    throw new ExceptionManager.BeltaroException(string.Format(msg, (per_min_preco_ecommerce ?? 0).ToString("0.##")), default, 412);
                }

                // With the example minimum 72000, an e-commerce price of 70000 throws here. The
                // message shows the percentage, not the computed value.
                if (retorno &&
                    request.PrecoEcommerce < vlMinimo)
                {
                    var msg = @"O Preço E-Commerce Drabetix não pode ser menor que o valor minímo definido [{0}].";
                    throw new ExceptionManager.BeltaroException(string.Format(msg, (per_min_preco_ecommerce ?? 0).ToString("0.##")), default, 412);
                }

                // With the example price 80000, an e-commerce price of 85000 throws here. Any
                // value from 72000 to 80000 passes both checks.
                if (retorno &&
                    request.PrecoEcommerce > precoFichaEvtanix)
                {
                    var msg = @"Atenção: O Preço E-Commerce Drabetix informado é maior que o valor da Ficha Evtanix do veículo [{0}].";
                    throw new ExceptionManager.BeltaroException(string.Format(msg, (precoFichaEvtanix ?? 0).ToString("0.##")), default, 412);
                }
                #endregion
            }
            return retorno;
        }

        /// <summary>
        /// Obter os inputs visíveis do mntVeiculos
        /// </summary>
        /// <param name="request">Modelo da solicitação Obter os inputs visíveis do mntVeiculos</param>
        /// <returns>os inputs visíveis do mntVeiculos</returns>
        public InputVisiveisMntVeiculo ObterInputVisiveisMntVeiculos(ObterInputVisiveisMntVeiculosRequest request, IMobLicencaModulo mobLicencaModulo)
        {
            var funcoesGerais = new FuncoesGerais();
            InputVisiveisMntVeiculo result = new InputVisiveisMntVeiculo();
            var nisParamModulo = new NisParametroModulo();
            var revendamodulo = new GerRevendaModulo(request.Empresa, request.Revenda);
            var marca = new GerRevendaModulo(request.Empresa, request.Revenda).Marca;
            var veiParam = new VeiParametroModulo().ObterVeiParametro(request.Empresa, request.Revenda);
            // The two parameters mean different things. EnviaPrecoEcommerce controls whether the
            // price field is shown and edited, and UtilizaEcommerce controls whether e-commerce is
            // used at all.
            bool MostrarEcommerce = nisParamModulo.EnviaPrecoEcommerce(request.Empresa, request.Revenda) == 'S';
            bool MostrarPrecoEcommerce = nisParamModulo.UtilizaEcommerce(request.Empresa, request.Revenda) == 'S';
            result.BtnFotos = mobLicencaModulo.ExisteRegistro();
            result.BtnIntegraSalesVisible = new RenParametroModulo().UtilizaSalesForce(request.Empresa, request.Revenda) || new ChrParametroModulo().UtilizaSalesForceChr(request.Empresa, request.Revenda);
            // Using pre-reservation disables the direct reservation screen.
            result.TelaReservaEnabled = veiParam.UtilizaPreReserva != 'S';
            // For Drabetix dealers these are first values only. ControlaCamposECommerce below can
            // overwrite the checkbox visibility.
            if (marca == "NISS")
            {
                // The price field is visible only when both parameters are 'S'.
                result.PrecoEcommerceDrabetixVisible = MostrarEcommerce && MostrarPrecoEcommerce;
                result.CheckboxVeiculoDispPortalECommerceVisible = MostrarPrecoEcommerce;
            }

            result.btnFichaEnabled = funcoesGerais.PermissaoMenu(70430, request.Empresa, request.Revenda, request.Usuario);
            result.ValCompraVisible = funcoesGerais.PermissaoFuncao(request.Usuario, 264);
            result.ValCustoContabilVisible = funcoesGerais.PermissaoFuncao(request.Usuario, 265);
            result.SituacaoEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 68);
            result.TelaVendaDiretaEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 294);
            result.BotaoCancelarReservaEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 77);
            result.DataFimReservaEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 378);
            result.PainelReservaFuncao53 = funcoesGerais.PermissaoFuncao(request.Usuario, 53);
            result.ValCustoContabilEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 70) && funcoesGerais.PermissaoFuncao(request.Usuario, 277);
            result.DescricaoEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 398);
            result.BtnMontarDescricao = result.DescricaoEnabled;
            // The block button needs a configured blocking situation, the same value
            // BloquearVeiculo compares against, as well as the user permission.
            result.BtnBloquearEnabled = !string.IsNullOrEmpty(veiParam.SituacaoBloqueio) && funcoesGerais.PermissaoFuncao(request.Usuario, 698);
            result.SituacaoBloqueio = veiParam.SituacaoBloqueio;
            result.RevendaOrigemEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 191);
            result.ExibeEstoqueVeicMMCVisible = marca == "MITS";
            result.VersaoRenaultVisible = marca == "RENA" || marca == "NISS";
            result.ExibeSiteCarclickVisible = marca == "VW" && ChaveMelveLinModulo.ProdutoLiberado(request.Empresa, "ICK", true);
            result.TelaSiteVisible = result.ExibeSiteCarclickVisible;
            result.TelaSiteEnabled = result.ExibeSiteCarclickVisible && funcoesGerais.PermissaoFuncao(request.Usuario, 478);
            result.UtilizaWebmotors = veiParam.UtilizaWebmotors == 'S';
            // The request object supplies Empresa and Revenda for this query. An empty or missing
            // transaction in the parameter row hides the screen regardless of permission.
            result.TelaAgregaDesagregaVisible = !string.IsNullOrEmpty(this.DbContext.ObterScalar<string>(@"select TRANSACAO_NF_DESAGREGA from OFI_PARAMETRO
                                                     where EMPRESA = :Empresa
                                                       and REVENDA = :Revenda ", request)) && funcoesGerais.PermissaoFuncao(request.Usuario, 898);
            // This call passes result by ref and may overwrite the e-commerce fields set above.
            // PrecoEcommerceDrabetixEnabled is assigned again further down, after this call, so that
            // later value is the one returned.
            ControlaCamposECommerce(ref result, request.Empresa, request.Revenda, request.Usuario, request.Veiculo);

            // Defaults are set first and then replaced for brand types "Q" and "T", which use a
            // serial number and hours of use instead of a chassis and mileage.
            result.LabelCampoChassi = "Chassi";
            result.LabelCampoQuilometragem = "Quilometragem";
            if (revendamodulo.TipoMarca == "Q" || revendamodulo.TipoMarca == "T")
            {
                result.LabelCampoChassi = "Nro. Série";
                result.LabelCampoQuilometragem = "Horas de Uso";
            }

            result.PrecoMinimoComercEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 163);
            result.PrecoRevendaEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 119);
            result.PlanoCapitalizacaoEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 525);
            result.ContribuicaoEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 525);
            // This runs after ControlaCamposECommerce and replaces its value, so the returned
            // enabled state depends only on the send-price parameter and the permission, not on
            // vehicle eligibility.
            result.PrecoEcommerceDrabetixEnabled = MostrarEcommerce && funcoesGerais.PermissaoFuncao(request.Usuario, 879);
            result.LocadoControleLocacoesVisible = funcoesGerais.PermissaoFuncao(request.Usuario, 163);

            result.FormulaEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 23);
            return result;
        }

        /// <summary>
        /// Controla os campos as ações dos campos da tela de e-commerce
        /// </summary>
        /// <param name="result">Modelo da solicitação Controlar campos de E-Commerce</param>
        /// <returns>Os campos visíveis visíveis do E-Commerce</returns>
        public void ControlaCamposECommerce(ref InputVisiveisMntVeiculo result, int empresa, int revenda, int usuario, string veiculo)
        {
            // When e-commerce is not used ('S' not set), none of the fields in result are changed,
            // and the caller's earlier values stand.
            var nisParamModulo = new NisParametroModulo();
            bool MostrarEcommerce = nisParamModulo.EnviaPrecoEcommerce(empresa, revenda) == 'S';

            bool MostrarPrecoEcommerce = nisParamModulo.UtilizaEcommerce(empresa, revenda) == 'S';
            if (MostrarPrecoEcommerce)
            {
                // MostrarECommerce (vehicle eligibility) differs from MostrarEcommerce (send-price
                // parameter) only in letter case. Swapping them changes which condition each field
                // follows.
                bool MostrarECommerce = this.HabilitaCampoECommerce(empresa, revenda, veiculo);

                result.CheckboxVeiculoDispPortalECommerceVisible = MostrarECommerce;
                // The price field becomes editable only when the parameter allows sending the
                // price and the vehicle itself is eligible.
                result.PrecoEcommerceDrabetixEnabled = MostrarEcommerce && MostrarECommerce;
                result.BtnIntegraDrabetixVisible = MostrarECommerce;
            }
        }

        /// <summary>
        /// Habilita o campo E-Commerce
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="veiculo">Veículo</param>
        public bool HabilitaCampoECommerce(int empresa, int revenda, string veiculo)
        {
            // The checks run in order and stop at the first failure, so the situation record is
            // loaded only for an existing new vehicle of the checked brand that has a situation.
            var veiParam = new VeiParametroModulo().ObterVeiParametro(empresa, revenda);
            var veicModel = this.ObterVeiculo(empresa, veiculo);

            bool HabilitaECommerce = false;

            //obtém a situação cadastrada para o veículo
            DTO.Models.Veiculo.VeiSituacaoModel VeiSit = null;

            if (veicModel == null)
            {
                return HabilitaECommerce;
            }

            if (string.IsNullOrEmpty(veicModel.Situacao))
            {
                return HabilitaECommerce;
            }

            // Only new vehicles ('N') can be offered. Used vehicles always return false.
            if (veicModel.NovoUsado != 'N')
            {
                return HabilitaECommerce;
            }

            if (!this.VeiculoDrabetix(empresa, veiculo))
            {
                return HabilitaECommerce;
            }

            VeiSit = new VeiSituacaoModulo().ObterRegistroVeiSituacao(empresa, veicModel.Situacao);

            // The situation must have location "E", and it must either be available for sale or
            // match the situation configured in the vehicle parameters. Example: location "E" with
            // DispVenda "N" passes only if it equals the parameter situation.
            HabilitaECommerce =
                VeiSit.Localizacao == "E"
                &&
                    (
                     VeiSit.DispVenda == "S"
                     ||
                     VeiSit.Situacao == veiParam.Situacao
                    );

            return HabilitaECommerce;
        }

        /// <summary>
        /// Verifica se o veículo é Drabetix
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="veiculo">Veiculo</param>
        public bool VeiculoDrabetix(int empresa, string veiculo)
        {
            // The brand is read from the vehicle's family through its model. Because the join with
            // the service model is an inner join, a model without a matching service model gives
            // no row.
            var sql = @"SELECT VF.MARCA 
                            FROM VEI_VEICULO VV 
                           INNER JOIN VEI_MODELO VM 
                              ON (VM.EMPRESA = VV.EMPRESA 
                                  AND VM.MODELO = VV.MODELO) 
                           INNER JOIN OFI_MODELO_SERVICO OMS 
                              ON (OMS.EMPRESA = VM.EMPRESA 
                                  AND OMS.MODELO_SERVICO = VM.MODELO_SERVICO) 
                           INNER JOIN VEI_FAMILIA VF 
                             ON (VF.EMPRESA = VM.EMPRESA 
                                  AND VF.FAMILIA = VM.FAMILIA) 
                           WHERE VV.EMPRESA = :empresa
                             AND VV.VEICULO = :veiculo ";


            var tipoVeiculo = DbContext.ExecuteScalar<string>(sql, new { empresa, veiculo });

            // A null result (vehicle or chain of records not found) compares unequal and returns
            // false.
            return "NISS" == tipoVeiculo;
        }

        /// <summary>
        /// Obtém lista de reservas por gestor
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="data">Data das reservas</param>
        /// <returns>Lista de reservas em um gestor</returns>
        public List<ReservaVeiculoUsuarioModel> ObterListaReservaUsuario(int empresa, DateTime data, IDbTransaction transaction = null)
        {
            // Tipo is 'P' when a proposal code exists and 'C' otherwise. Reserva joins the
            // proposal and contract codes as text, with a missing code as an empty string. Only
            // reserved vehicles with at least one of the two codes and a seller found for the
            // origin dealer are listed.
            string sql = $@" select FV.USUARIO Usuario,                                     
                                   case                                            
                                     when VV.LOC_PROPOSTA_RESERVA is not NULL      
                                     then                                          
                                       'P'                                       
                                     else                                          
                                       'C'                                       
                                   end Tipo,                                       
                                   coalesce(cast(VV.LOC_PROPOSTA_RESERVA as varchar(12)), '') +
                                   coalesce(cast(VV.LOC_CONTRATO_RESERVA as varchar(12)), '') Reserva, 
                                   VV.VEICULO Veiculo,                                     
                                   VV.DTA_RESERVA DtaReserva,                                 
                                   VV.DTA_FIM_RESERVA DtaFimReserva,                             
                                   VV.OBSERVACAO_RESERVA  ObservacaoReserva                          
                            from VEI_VEICULO VV                                  
                            inner join FAT_VENDEDOR FV                            
                                     on (FV.EMPRESA  = VV.EMPRESA        and       
                                         FV.REVENDA  = VV.REVENDA_ORIGEM and       
                                         FV.VENDEDOR = VV.VENDEDOR_RESERVA)        
                             where VV.EMPRESA   = :{nameof(empresa)}
                               and VV.RESERVADO = 'S'                            
                               and (VV.LOC_PROPOSTA_RESERVA is not NULL or         
                                    VV.LOC_CONTRATO_RESERVA is not NULL)           
                               and VV.VEICULO not in                               
                                   (select VV2.VEICULO                             
                                      from VEI_VEICULO VV2                         
                                     where VV2.EMPRESA = VV.EMPRESA                
                                       and VV.RESERVADO = 'S'                    
                                       and VV.DTA_FIM_RESERVA < {CNPUtils.DataHoraPSql(data, bancoDeDados)}
                                       and (VV.LOC_PROPOSTA_RESERVA is not NULL or 
                                            VV.LOC_CONTRATO_RESERVA is not NULL))  
                             order by FV.USUARIO, 2, 3";

            // When a transaction is given, the query runs inside it.
            return DbContext.ObterLista<ReservaVeiculoUsuarioModel>(sql, new { empresa }, transaction);
        }

        /// <summary>
        /// Cancela as pré reservas vencidas
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="data">Data das reservas</param>
        public void CancelarPreReservasVencidas(int empresa, string veiculo, DateTime data, IDbTransaction transaction = null)
        {
            // Every pre-reservation of the company whose end date is before data is cancelled
            // ('C'), and its seller, end date and observation are cleared. Rows with a null end
            // date do not match the comparison and stay unchanged.
            string sqlPreReservasVencidas = $@" update VEI_PRE_RESERVA                
                             set SITUACAO = 'C',   
                                 VENDEDOR_PRE_RESERVA = null,  
                                 DTA_FIM_RESERVA = null,   
                                 OBSERVACAO = null 
                           where EMPRESA = :{nameof(empresa)}
                           and   DTA_FIM_RESERVA < {CNPUtils.DataHoraPSql(data, bancoDeDados)}";

            // A null or empty vehicle leaves the filter off, so the whole company is processed.
            // Otherwise only that vehicle's rows are updated.
            if (!string.IsNullOrEmpty(veiculo))
            {
                sqlPreReservasVencidas += $" and COD_VEICULO = :{nameof(veiculo)}";
            }

            // Both values are always bound. The vehicle placeholder appears in the SQL only when
            // the filter was added.
            DbContext.Execute(sqlPreReservasVencidas, new { empresa, veiculo }, transaction);
        }
    }
}
