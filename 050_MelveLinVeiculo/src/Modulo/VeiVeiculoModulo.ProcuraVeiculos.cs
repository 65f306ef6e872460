/*
 * Works out which reservation fields and buttons a user may use, finds vehicles by code or
 * filters, and builds a vehicle's text description from a tagged template.
 * AtualizaPermissoesReserva and MontarDescricaoVeiculo both load the vehicle through ObterVeiculo
 * and the vehicle parameters through VeiParametroModulo. MontarDescricaoVeiculo fills the template
 * by calling MontaDescricao once per tag, passing each result into the next call. ProcurarVeiculos
 * assembles its WHERE clause from whichever request fields are filled and uses the request object
 * itself as the query's parameter source.
 */
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculos.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static MelveLin.Utils.CNPComponentes.CNPUtils;
using static MelveLin.Utils.CNPComponentes.StringExtensionMethods;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiVeiculoModulo : BaseModulo, IVeiVeiculoModulo
    {
        /// <summary>
        /// Sets the base permissions from reservation state and function permissions 378, 53 and
        /// 77. Later brand and integration blocks can only switch BotaoCancelarReserva,
        /// AbaReservaFuncao53 and DataFimRes to false, never back to true. Any new rule that grants
        /// access must therefore come before those blocks.
        /// </summary>
        public AtualizaPermissoesReservaResult AtualizaPermissoesReserva(AtualizaPermissoesReservaRequest request)
        {
            AtualizaPermissoesReservaResult response = new AtualizaPermissoesReservaResult();
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            UsuariosModulo usuariosModulo = new UsuariosModulo();
            GerRevendaModulo gerRevenda = new GerRevendaModulo(request.Empresa, request.Revenda);
            RenParametroModulo renParametroModulo = new RenParametroModulo();

            VeiParametroGeralModel parametroVeiculoModel = new VeiParametroModulo().ObterVeiParametro(request.Empresa, request.Revenda);
            VeiVeiculoModel veiVeiculoModel = ObterVeiculo(request.Empresa, request.Veiculo);
            // The Salesforce and Kcommerce flags can only be true for brand "RENA"; for every
            // other brand all three stay false and their blocks below are skipped.
            bool utilizaSalesForceFull = gerRevenda.Marca == "RENA" && renParametroModulo.UtilizaSalesForceFull(request.Empresa, request.Revenda);
            bool utilizaSalesForce = gerRevenda.Marca == "RENA" && renParametroModulo.UtilizaSalesForce(request.Empresa, request.Revenda);
            bool utilizaKcommerce = gerRevenda.Marca == "RENA" && renParametroModulo.IntegraKcommerce(request.Empresa, request.Revenda);

            string statusUsuario = usuariosModulo.ObterStatusUsuario(request.Usuario);
            // Used only for "PEUG"/"CITR" stores: true when the parameter CadastrarCliente is on
            // and the user status is not "G", in which case new vehicles lose their cancel and
            // end-date permissions further down.
            bool cadOculCanReserva = false;

            if (gerRevenda.Marca == "PEUG" || gerRevenda.Marca == "CITR")
            {
                if (gerRevenda.Marca == "PEUG" || gerRevenda.Marca == "CITR")
                    cadOculCanReserva = new MelveLin.Fabrica.Tordavik.Modulo.PeuParametroModulo().CadastrarCliente(request.Empresa, request.Revenda);

                if (cadOculCanReserva)
                    cadOculCanReserva = statusUsuario != "G";
            }

            // Label for the chassis field: TipoMarca "Q" or "T" shows "Nro. Série", every other
            // value shows "Chassi".
            if (gerRevenda.TipoMarca == "Q" || gerRevenda.TipoMarca == "T")
                response.NomeCampoChassi = "Nro. Série";
            else
                response.NomeCampoChassi = "Chassi";

            // A rental proposal takes precedence over a rental contract; with neither, or with no
            // vehicle found, a combined label is shown.
            if (veiVeiculoModel?.LocPropostaReserva != null)
                response.PropostaContratoCampoNome = "Proposta Locação";
            else if (veiVeiculoModel?.LocContratoReserva != null)
                response.PropostaContratoCampoNome = "Contrato Locação";
            else
                response.PropostaContratoCampoNome = "Proposta/Contrato Locação:";

            // An existing reservation makes client, notes, seller and start date read-only, and
            // only users with function 378 may change its end date.
            if (veiVeiculoModel?.Reservado == 'S')
            {
                response.ClienteReserva = false;
                response.ObsReserva = false;
                response.VendedorRes = false;
                response.DataInicioRes = false;
                response.DataFimRes = funcoesGerais.PermissaoFuncao(request.Usuario, 378);
            }
            else
            {
                response.ClienteReserva = true;
                response.ObsReserva = true;
                response.VendedorRes = true;
                response.DataInicioRes = true;
                response.DataFimRes = true;

                // If parametroVeiculoModel is null, the comparison is null != 0, which is true, so
                // this restricted branch also runs when no parameters are found. Example:
                // TempoMaximoReserva 5 locks the start date and gates the end date on function
                // 378.
                if (parametroVeiculoModel?.TempoMaximoReserva != 0)
                {
                    response.DataInicioRes = false;
                    response.DataFimRes = funcoesGerais.PermissaoFuncao(request.Usuario, 378);
                }
            }

            // Passes -1 as the reservation type when the vehicle or its TipoReserva is null.
            response.TelaManutencaoReserva = new VeiTipoReservaModulo().PermissaoTipoReserva(request.Empresa, veiVeiculoModel?.TipoReserva ?? -1, request.Usuario);
            response.AbaReservaFuncao53 = funcoesGerais.PermissaoFuncao(request.Usuario, 53);
            response.BotaoCancelarReserva = funcoesGerais.PermissaoFuncao(request.Usuario, 77);

            response.MostraSituacaoNegociacao = false;
            // The negotiation warning is only looked up when vehicle blocking during negotiation
            // is on ('S') and the user already has the reservation tab (function 53).
            if ((parametroVeiculoModel?.BloqVeiculoNegociacao == 'S') && (response.AbaReservaFuncao53))
            {
                int? propostaVeiculo = new VeiPropostaModulo().BuscaPropostaVeiculo(request.Empresa, request.Veiculo);
                if (propostaVeiculo != null)
                {
                    response.TextoSituacaoNegociacao = $"O veículo já está em negociação na proposta nº {propostaVeiculo}";
                    response.MostraSituacaoNegociacao = true;
                }
            }

            // NovoUsado is compared with the character code of 'N', so these locks apply only to
            // new vehicles.
            if (cadOculCanReserva && veiVeiculoModel?.NovoUsado == (int)'N')
            {
                response.BotaoCancelarReserva = false;
                response.AbaReservaFuncao53 = false;
                response.DataFimRes = false;
            }

            // Partial Salesforce integration, without the full mode, locks reservation changes on
            // every new vehicle regardless of user status.
            if (utilizaSalesForce && !utilizaSalesForceFull)
            {
                if (veiVeiculoModel?.NovoUsado == (int)'N')
                {
                    response.BotaoCancelarReserva = false;
                    response.AbaReservaFuncao53 = false;
                    response.DataFimRes = false;
                }
            }

            // For "CHRY"/"JEEP", new vehicles are locked only when the Chrysler Salesforce
            // parameter is on and the user status is not "G".
            if (gerRevenda.Marca.Equals("CHRY") || gerRevenda.Marca.Equals("JEEP"))
            {
                if (veiVeiculoModel?.NovoUsado == (int)'N' && new MelveLin.Fabrica.Chrysler.Modulo.ChrParametroModulo().UtilizaSalesForceChr(request.Empresa, request.Revenda) && statusUsuario != "G")
                {
                    response.BotaoCancelarReserva = false;
                    response.AbaReservaFuncao53 = false;
                    response.DataFimRes = false;
                }

            }

            // Full Salesforce mode locks a new vehicle only when it is reserved by a seller other
            // than the one linked to the current user. A reservation with no seller
            // (VendedorReserva null) stays editable.
            if (utilizaSalesForce & utilizaSalesForceFull)
            {
                if (veiVeiculoModel?.NovoUsado == (int)'N' && statusUsuario != "G")
                {
                    int vendedorUsuario = new FatVendedorModulo().VendedorUsuario(request.Empresa, request.Revenda, request.Usuario);

                    if (vendedorUsuario != veiVeiculoModel?.VendedorReserva && veiVeiculoModel.VendedorReserva != null)
                    {
                        response.BotaoCancelarReserva = false;
                        response.AbaReservaFuncao53 = false;
                        response.DataFimRes = false;
                    }
                }
            }

            // For Kcommerce stores, vehicles whose Renault sales opportunity has sub-origin
            // "KCOMMERCE" get their reservation locked for every user.
            if (utilizaKcommerce)
            {
                MelveLin.Fabrica.Renault.Modulo.RenSalesPedidoModulo renodoSalesOpportunityModulo = new MelveLin.Fabrica.Renault.Modulo.RenSalesPedidoModulo();
                if (renodoSalesOpportunityModulo.ObterSubOrigemOportunidadeVeiculo(request.Empresa, request.Revenda, veiVeiculoModel?.Chassi) == "KCOMMERCE")
                {
                    response.BotaoCancelarReserva = false;
                    response.AbaReservaFuncao53 = false;
                    response.DataFimRes = false;
                }
            }


            // The Salesforce integration button appears only when both the partial and the full
            // Salesforce parameters are true.
            response.BtnIntegraSalesVisible = utilizaSalesForce & utilizaSalesForceFull;
            return response;
        }

        /// <summary>
        /// Looks up the vehicle code by exact match on company and chassis.
        /// </summary>
        public string ObterCodigoVeiculoViaChassi(int empresa, string chassi)
        {
            return DbContext.ObterScalar<string>(@"SELECT VEICULO FROM VEI_VEICULO WHERE EMPRESA = :Empresa AND CHASSI = :Chassi", new { Empresa = empresa, Chassi = chassi });
        }

        /// <summary>
        /// Every filled field adds an AND condition to the query. Codigo, Chassi, Identificacao,
        /// DataInicial and DataFinal are rewritten in place on the request, because the request is
        /// the parameter object. A caller reusing the same request sees the added wildcards, and a
        /// second call would add them again.
        /// </summary>
        public List<ProcuraVeiculoResult> ProcurarVeiculos(ProcuraVeiculoRequest request)
        {
            string query = @"SELECT 
                            EMPRESA as Empresa, 
                            VEICULO as Veiculo,
                            CHASSI as Chassi,
                            SITUACAO as Situacao,
                            MODELO as Modelo
                    FROM VEI_VEICULO
                        WHERE EMPRESA = :Empresa ";

            // Stays empty when no filter is filled; the company alone does not count as a filter,
            // and an empty clause raises an exception below.
            var whereQuery = "";

            // Codigo is a prefix match: "12" becomes "12%".
            if (!string.IsNullOrEmpty(request.Codigo))
            {
                request.Codigo = request.Codigo + "%";
                whereQuery += " and VEICULO like :Codigo ";
            }

            if (!string.IsNullOrEmpty(request.Chassi))
            {
                // Chassi is a contains match on the uppercased text: "ab1" becomes "%AB1%".
                request.Chassi = "%" + request.Chassi.ToUpper() + "%";
                whereQuery += " and CHASSI like :Chassi ";
            }

            // Plate, previous plate, year, identification and fuel are not columns of VEI_VEICULO,
            // so they filter through the chassis list of Ofi_Ficha_Seguimento.
            if (!string.IsNullOrEmpty(request.Placa))
            {
                whereQuery += " and CHASSI IN (select chassi from Ofi_Ficha_Seguimento where PLACA = :Placa) ";
            }
            if (!string.IsNullOrEmpty(request.PlacaAnterior))
            {
                whereQuery += " and CHASSI IN (select chassi from Ofi_Ficha_Seguimento where PLACA_ANTERIOR = :PlacaAnterior) ";
            }

            if (!string.IsNullOrEmpty(request.Modelo))
            {
                whereQuery += " AND MODELO = :Modelo ";
            }

            if (request.AnoFabricacao != null)
            {
                whereQuery += " and CHASSI IN (select chassi from Ofi_Ficha_Seguimento where ANO_FABRICACAO = :AnoFabricacao) ";
            }

            if (request.AnoModelo != null)
            {
                whereQuery += " and CHASSI IN (select chassi from Ofi_Ficha_Seguimento where ANO_MODELO = :AnoModelo) ";
            }

            if (!string.IsNullOrEmpty(request.Identificacao))
            {
                request.Identificacao = request.Identificacao + "%";
                whereQuery += " and CHASSI IN (select chassi from Ofi_Ficha_Seguimento where IDENTIFICACAO like :Identificacao) ";
            }

            if (!string.IsNullOrEmpty(request.Cor))
            {
                whereQuery += " and COR = :Cor ";
            }

            if (!string.IsNullOrEmpty(request.SituacaoVeiculo))
            {
                // SituacaoVeiculo is a comma-separated list inlined as quoted literals, with
                // single quotes doubled: "E,V" becomes SITUACAO IN ('E','V'). The values are not
                // trimmed, so "E, V" would compare against ' V'.
                whereQuery += " and SITUACAO IN (" + string.Join(",", request.SituacaoVeiculo.Split(',').Select(x => "'" + x.Replace("'", "''") + "'")) + ") ";
            }

            // Only 'P', 'C' and 'T' add a vehicle-type filter; any other value leaves the type
            // unfiltered.
            switch (request.TipoVeiculo)
            {
                case 'P':
                    whereQuery += " and TIPO_VEICULO = 'P' ";
                    break;
                case 'C':
                    whereQuery += " and TIPO_VEICULO = 'C' ";
                    break;
                case 'T':
                    whereQuery += " and TIPO_VEICULO = 'T' ";
                    break;
            }

            if (!string.IsNullOrEmpty(request.Combustivel))
            {
                whereQuery += " and CHASSI IN (select chassi from Ofi_Ficha_Seguimento where COMBUSTIVEL = :Combustivel) ";
            }

            // Both dates are truncated to midnight. With both dates set, BETWEEN includes both
            // ends; with only DataInicial, the sale date must equal that day. DataFinal on its own
            // is ignored.
            if (request.DataInicial != null)
            {
                request.DataInicial = request.DataInicial.Value.Date;

                if (request.DataFinal != null)
                {
                    request.DataFinal = request.DataFinal.Value.Date;
                    whereQuery += " and DTA_VENDA BETWEEN :DataInicial AND :DataFinal ";
                }
                else
                    whereQuery += " and DTA_VENDA = :DataInicial ";
            }

            if (string.IsNullOrEmpty(whereQuery))
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");

            query += whereQuery;
            query += " order by CHASSI ";

            // Results are ordered by chassis; an empty result is reported as an exception, so
            // callers never receive an empty list.
            var resultado = DbContext.ObterLista<ProcuraVeiculoResult>(query, request);
            if (!resultado.Any())
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.");

            return resultado;
        }

        /// <summary>
        /// The template is chosen by DescricaoPadrao. The tracking record is read by
        /// request.Chassi, while the &lt;CHASSI&gt; tag uses the chassis stored on the vehicle. The
        /// model, family, brand, colour, category and package lookups supply the descriptive
        /// values.
        /// </summary>
        public MontarDescricaoVeiculoResult MontarDescricaoVeiculo(MontarDescricaoVeiculoRequest request)
        {
            MontarDescricaoVeiculoResult response = new MontarDescricaoVeiculoResult();

            VeiVeiculoModel veiVeiculo = ObterVeiculo(request.Empresa, request.Veiculo);
            VeiParametroGeralModel veiParametro = new VeiParametroModulo().ObterVeiParametro(request.Empresa, request.Revenda);

            // This check runs after the vehicle and parameters are loaded but before any template
            // lookup, so a missing template code fails before the model and tracking record are
            // read.
            if (string.IsNullOrEmpty(request.DescricaoPadrao))
            {
                throw new BeltaroException($"O campo [{"Descrição Padrão"}] é de preenchimento obrigatório. ");
            }

            VeiModeloCompletoModel veiModelo = new VeiModeloModulo().ObterRegistroVeiModelo(request.Empresa, veiVeiculo.Modelo);
            VeiFamiliaCompletaModel veiFamilia = new VeiFamiliaModulo().ObterRegistroVeiFamilia(veiModelo.Empresa, veiModelo.Familia);

            OfiFichaSeguimento fichaSeguimento = new OfiFichaSeguimentoVeiculoModulo().ObterFichaSeguimento(request.Chassi);

            string nomeMarca = new GerMarcaModulo().ObterNomeMarca(veiFamilia.Marca);
            string descricaoCategoria = new VeiCategoriaVeiculoModulo().ObterDesCategoriaVeiculo(request.Empresa, fichaSeguimento.Categoria);
            string descricaoCor = new VeiCorModulo().ObterDescricaoVeiCor(request.Empresa, fichaSeguimento.Cor);
            string descricaoPacote = new VeiPacoteModulo().ObterDescricaoPacote(request.Empresa, fichaSeguimento.Pacote);

            string descricaoVeiculo = new VeiDescricaoPadraoModulo().ObterVeiDescricaoPadrao(request.Empresa, request.DescricaoPadrao).TextoPadrao;

            // When lotação is mandatory (ObrigarLotacao equals the code of 'S') and the template
            // has no <N-PASSAGEIROS> tag, a line with that tag is appended and a warning is
            // returned along with the description.
            if (veiParametro.ObrigarLotacao == (int)'S' && descricaoVeiculo.IndexOf("<N-PASSAGEIROS>") == -1)
            {
                descricaoVeiculo += " \r\n No PASSAG: <N-PASSAGEIROS>";
                response.MensagemAviso = @"A parametrização de veículos obriga a informar o número de passageiros na descrição, mas esta informação 
          não consta nas tags da 'Descrição Padrão' selecionada, portanto será incluída automaticamente. \r\n Sugerimos que 
          posteriormente altere o arquivo no 'Cadastro de Descrições' para que esta mensagem não volte a aparecer. ";
            }

            // The calls run in this order, and each one sees the values inserted by the earlier
            // calls. If text inserted by one tag contains a later tag, such as an observation
            // containing <PLACA>, that tag is replaced too. A null value, for example a vehicle
            // with no entry invoice, removes the tag from the text.
            descricaoVeiculo = MontaDescricao("<CODIGO-MODELO>", veiVeiculo.Modelo, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<MODELO>", veiModelo.DesModelo, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<RENAVAM>", fichaSeguimento.Renavam, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<MOTOR>", fichaSeguimento.Motor, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<CODIGO-COR>", veiVeiculo.Cor, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<DESCRICAO-COR>", descricaoCor, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<CHASSI>", veiVeiculo.Chassi, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<IDENTIFICACAO>", fichaSeguimento.Identificacao, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<ANO-FABRICACAO>", fichaSeguimento.AnoFabricacao.ToString(), descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<ANO-MODELO>", fichaSeguimento.AnoModelo.ToString(), descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<MARCA>", nomeMarca, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<ACABAMENTO>", fichaSeguimento.Acabamento, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<NRO-PORTAS>", fichaSeguimento.Portas?.ToString(), descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<POTENCIA-MOTOR>", fichaSeguimento.PotenciaMotor, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<KM>", veiVeiculo.Quilometragem?.ToString(), descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<N-PASSAGEIROS>", veiModelo.Lotacao?.ToString(), descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<COMBUSTIVEL>", new VeiCombustivelModulo().GetDesCombustivel(fichaSeguimento.Combustivel.ToChar()), descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<CATEGORIA>", descricaoCategoria, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<GUIA-IMPORTACAO>", fichaSeguimento.GuiaImportacao, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<DOC-IMPORTACAO>", fichaSeguimento.DocImportacao, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<DATA-IMPORTACAO>", fichaSeguimento.DtaImportacao?.ToString(), descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<DATA-GUIA-IMPORTACAO>", fichaSeguimento.DtaGuiaImportacao?.ToString(), descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<PAIS-ORIGEM>", fichaSeguimento.PaisOrigem, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<CHASSI-PAIS-ORIGEM>", fichaSeguimento.ChassiPaisOrigem, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<OBSERVACAO>", fichaSeguimento.Observacao, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<PLACA>", fichaSeguimento.Placa, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<CILINDRADA>", fichaSeguimento.Cilindrada, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<PACOTE>", fichaSeguimento.Pacote, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<DES-PACOTE>", descricaoPacote, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<NOTA-ENTRADA>", veiVeiculo.NumeroNotaNfentrada.HasValue ? veiVeiculo.NumeroNotaNfentrada.Value.ToString() : null, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<DATA-ENTRADA>", veiVeiculo.DtaEntrada.ToString(), descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<RODADO-DIANTEIRO>", fichaSeguimento.RodadoDianteiro, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<RODADO-TRASEIRO>", fichaSeguimento.RodadoTraseiro, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<SERIE-EIXO-DIANTEIRO>", fichaSeguimento.SerieEixoDianteiro, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<SERIE-EIXO-TRASEIRO>", fichaSeguimento.SerieEixoTraseiro, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<SERIE-EIXO-TRANSMISSAO>", fichaSeguimento.SerieEixoTransmissao, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<TIPO-TRACAO>", fichaSeguimento.TipoTracao, descricaoVeiculo);
            descricaoVeiculo = MontaDescricao("<DATA-DOCTO>", veiVeiculo.DtaFatFabrica.ToString(), descricaoVeiculo);

            response.DesVeiculo = descricaoVeiculo;

            return response;
        }

        /// <summary>
        /// Replaces every plain occurrence of the tag, then handles width variants such as
        /// "&lt;MODELO@10@&gt;", which take the value fitted to that many characters. A null
        /// conteudoTroca removes the plain tag, since string.Replace treats a null replacement as
        /// empty.
        /// </summary>
        public string MontaDescricao(string palavraChave, string conteudoTroca, string descricao)
        {
            int tamanhoPalavra = palavraChave.Length;

            descricao = descricao.Replace(palavraChave, conteudoTroca);

            // Builds the opening of the width variant: the tag without its last character plus
            // "@". Example: "<MODELO>" gives "<MODELO@", which has the same length as the tag.
            string comparaStrog = palavraChave.Copy(1, tamanhoPalavra - 1) + "@";

            // Positions are handled as 1-based here, so IndexOf's -1 becomes 0, which ends the
            // loop.
            int posicaoSaida = descricao.IndexOf(comparaStrog) + 1;

            while (posicaoSaida != 0)
            {
                // Adding the tag length skips the "<...@" prefix and lands on the first width
                // digit. Example: in "X <MODELO@10@>" the prefix starts at 3, and 3 + 8 = 11 is
                // the "1" of "10".
                int posicaoLeitura = posicaoSaida + tamanhoPalavra;
                string caracterGeral = descricao.Copy(posicaoLeitura, 1);
                string numeros = "";

                // Collects consecutive digits until a non-digit or the end of the text, where Copy
                // returns nothing.
                while (!string.IsNullOrEmpty(caracterGeral) && char.IsDigit(caracterGeral[0]))
                {
                    numeros += caracterGeral;
                    posicaoLeitura++;
                    caracterGeral = descricao.Copy(posicaoLeitura, 1);
                }
                string comparaStrog2 = comparaStrog + numeros + "@>";
                // The loop stops at the first prefix that has no digits or no closing "@>". Any
                // later width variants of the same tag after it are then left unreplaced.
                if (!string.IsNullOrEmpty(numeros) && descricao.Contains(comparaStrog2))
                {
                    int quantidadeLeitura = numeros.ToInt();

                    // Replaces every occurrence of this exact width variant at once: the value is
                    // passed through AlinhaEsq with the width, then cut to that many characters.
                    descricao = descricao.Replace(comparaStrog2, FuncoesGerais.AlinhaEsq(conteudoTroca, quantidadeLeitura).Copy(1, quantidadeLeitura));
                }
                else
                    break;
                // Searches again from the start of the text, because the replacement changed the
                // positions; each pass removes at least the variant just handled.
                posicaoSaida = descricao.IndexOf(comparaStrog) + 1;
            }

            return descricao;
        }
    }
}
