/*
 * Reads, validates, creates and updates vehicle follow-up records in OFI_FICHA_SEGUIMENTO, which
 * are keyed by chassis, and manages the vehicle's current owner. Lookups build a WHERE clause from
 * whichever of plate, chassis and client are filled in, and join model, family, owner, fuel,
 * category and color data. The simplified save path runs in a fixed order: validate, prepare
 * (uppercase, truncate, derive the first-sale date, fetch the client name), write through a
 * generated insert or update with a change log, then record the owner. The owner-change path
 * throws a yes/no confirmation with HTTP code 208 and reads the answer from the request's
 * confirmation field on the next call. The file also recalculates the average monthly km by brand
 * or family and builds a fleet profile for a client.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using MelveLin.Infra.Utils;
using MelveLin.Infra.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.Geral;
using Newtonsoft.Json;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiFichaSeguimentoModulo : BaseModulo, IOfiFichaSeguimentoModulo
    {

        // Metodo responsável por retornar a lista de modelo que será retornado para a ficha de seguimento
        #region ObterFichasSeguimento

        public IList<AutoShopOfiFichaSeguimentoModel> ObterFichasSeguimento(AutoShopFichaSeguimentoRequest request, bool filtraCliente = true, IDbTransaction transaction = null)
        {
            // The base text ends in WHERE, so at least one condition must follow. The inner joins
            // to model and family drop records whose model is not in VEI_MODELO. The owner join
            // keeps only rows with PROPRIETARIO_ATUAL = 'S', so Cliente and ClienteNome come back
            // null when the vehicle has no current owner.
            string SQL = @" select OFS.Empresa,
                                   OFS.Revenda,
                                   OFS.CHASSI,
                                   OFS.PLACA,
                                   OFS.MODELO,
                                   OFS.COMBUSTIVEL,
                                   OFS.COR,
                                   OFS.TIPO_PINTURA TipoPintura,
                                   OFS.CATEGORIA,
                                   OFS.ANO_MODELO AnoModelo,
                                   OFS.ANO_FABRICACAO AnoFabricacao,
                                   OFS.TIPO_VEICULO TipoVeiculo,
                                   OFS.KM_ATUAL KmAtual,
                                   OFS.KM_MEDIA KmMedia,
                                   OFS.LISTA_NEGRA ListaNegra,
                                   OFS.DTA_PRIMEIRA_VENDA DtaPrimeiraVenda,
                                   OFP.CLIENTE,
                                   FC.NOME ClienteNome,
                                   VF.MARCA,
                                   OFS.VINCULADO_CATALOGO VinculadoCatalogo,
                                   VC.DES_COMBUSTIVEL DesCombustivel,
                                   VCV.DES_CATEGORIA_VEICULO DesCategoriaVeiculo, 
                                   VC2.DES_COR DesCor,
                                   VM.DES_MODELO DesModelo
                              from OFI_FICHA_SEGUIMENTO OFS
                             inner join VEI_MODELO VM on (VM.EMPRESA = OFS.EMPRESA and VM.MODELO = OFS.MODELO)
                             inner join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA and VF.FAMILIA = VM.FAMILIA)
                              left join OFI_FICHA_PROPRIETARIO OFP on (OFP.CHASSI = OFS.CHASSI and OFP.PROPRIETARIO_ATUAL = 'S')
                              left join FAT_CLIENTE FC on (FC.CLIENTE = OFP.CLIENTE)
                              left join VEI_COMBUSTIVEL VC on (VC.COMBUSTIVEL = OFS.COMBUSTIVEL) 
                              left join VEI_CATEGORIA_VEICULO VCV on (VCV.EMPRESA = OFS.EMPRESA and VCV.CATEGORIA_VEICULO = OFS.CATEGORIA)
                              left join VEI_COR VC2 on (VC2.EMPRESA = OFS.EMPRESA and VC2.COR = OFS.COR)
                             WHERE  ";
            List<string> condWhere = new List<string>();

            if (!string.IsNullOrEmpty(request.Placa))
            {
                condWhere.Add(" OFS.PLACA = :Placa ");
            }
            if (!string.IsNullOrEmpty(request.Chassi))
            {
                condWhere.Add(" OFS.CHASSI = :Chassi ");
            }
            // Callers pass filtraCliente = false to find a vehicle whatever its owner, as the
            // owner-change check does. A client that is missing or not positive adds no condition.
            if (filtraCliente && request.Cliente > 0)
            {
                condWhere.Add(" OFP.CLIENTE = :Cliente ");
            }
            // This check runs before the deletion filter is added, because that filter is always
            // present. Without the check, an empty request would list every non-deleted record.
            if (!condWhere.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida.");
            }

            // A null EXCLUIDO counts as not deleted.
            condWhere.Add(" (OFS.EXCLUIDO = 'N' or OFS.EXCLUIDO IS NULL) ");

            // With plate and chassis filled, the tail reads "OFS.PLACA = :Placa AND OFS.CHASSI =
            // :Chassi AND (OFS.EXCLUIDO = 'N' or OFS.EXCLUIDO IS NULL) ORDER BY OFS.PLACA".
            SQL += string.Join(" AND ", condWhere);
            SQL += " ORDER BY OFS.PLACA ";
            // The request object supplies the named parameters :Placa, :Chassi and :Cliente. The
            // optional transaction lets the read take part in a caller's unit of work.
            return DbContext.ObterLista<AutoShopOfiFichaSeguimentoModel>(SQL, request, transaction);
        }
        #endregion


        /// <summary>
        /// The count has no EXCLUIDO filter, so a chassis on a record marked deleted still counts
        /// as registered.
        /// </summary>
        public bool ChassiCadastrado(string chassi, IDbTransaction transaction = null)
        {
            return DbContext.ExecuteScalar<int>("select count(0) from OFI_FICHA_SEGUIMENTO where CHASSI = :chassi ",
                                                new { chassi }, transaction) > 0;
        }


        public bool PlacaCadastrada(string placa, IDbTransaction transaction = null)
        {
            // A null or empty plate returns false without querying.
            if (string.IsNullOrEmpty(placa)) { return false; }
            return DbContext.ExecuteScalar<int>("select count(0) from OFI_FICHA_SEGUIMENTO where PLACA = :placa ",
                                                new { placa }, transaction) > 0;
        }


        #region PlacaCadastradaOutroCliente

        /// <summary>
        /// Validates the request, resolves the vehicle by plate or chassis, and either asks for
        /// confirmation (by throwing) or applies the owner change. It returns the vehicle with its
        /// new owner, or an empty model when nothing matched.
        /// </summary>
        public AutoShopOfiFichaSeguimentoModel PlacaCadastradaOutroCliente(AutoShopPlacaCadastradaOutroClienteRequest request)
        {
            ValidaPlacaCadastradaOutroCliente(request);

            AutoShopOfiFichaSeguimentoModel veiculo = ConfirmacaoAlteracaoDeProprietario(request, pedeConfirmacaoVeiculoSemProprietario: true);

            AlteraProprietario(request, veiculo);

            return veiculo;
        }

        private void ValidaPlacaCadastradaOutroCliente(AutoShopPlacaCadastradaOutroClienteRequest request)
        {
            // All missing fields are gathered into one list and raised together at the end, so the
            // caller sees every problem at once.
            ExceptionList exceptionList = new ExceptionList();

            if (request.Empresa <= 0)
            {
                exceptionList.AddMessage("Empresa não informada.");
            }
            if (request.Revenda <= 0)
            {
                exceptionList.AddMessage("Revenda não informada.");
            }
            // Unlike Empresa and Revenda, a user code of zero is accepted here.
            if (request.Usuario < 0)
            {
                exceptionList.AddMessage("Usuário não informado.");
            }
            // Cliente is checked for null here because ConfirmacaoAlteracaoDeProprietario and
            // AlteraProprietario read Cliente.Value directly.
            if (request.Cliente is null || request.Cliente <= 0)
            {
                exceptionList.AddMessage("Cliente não informado.");
            }
            if (string.IsNullOrEmpty(request.Placa))
            {
                exceptionList.AddMessage("Placa não informada.");
            }

            exceptionList.RaiseBeltaroException();
        }

        public AutoShopOfiFichaSeguimentoModel ConfirmacaoAlteracaoDeProprietario(AutoShopPlacaCadastradaOutroClienteRequest request, bool pedeConfirmacaoVeiculoSemProprietario = true)
        {
            // Requires Cliente to have a value; PlacaCadastradaOutroCliente guarantees this by
            // validating first.
            var cliente = request.Cliente.Value;

            // The client filter is switched off so the vehicle is found even when someone else
            // owns it.
            var veiculo = ObterFichasSeguimento(request, false);

            // When no vehicle matches, this empty model is returned unchanged. It has no chassis,
            // so AlteraProprietario will then write nothing.
            var result = new AutoShopOfiFichaSeguimentoModel();

            // Verifica se está alterando placa, trazendo apenas pelo chassi.
            if (veiculo.Count > 0 && veiculo[0] is not null)
            {
                // Only the first row is used; rows are ordered by plate.
                result = veiculo[0];

                // Verifica se o veículo já é do cliente informado, e liberando a função para salvar
                // Veículo já é do cliente, não solicitar confirmação
                if (cliente == result.Cliente.GetValueOrDefault())
                {
                    // Marking the request as confirmed makes the next check return the vehicle at
                    // once and lets AlteraProprietario proceed without a dialog.
                    request.ConfirmacaoAlteracaoDeProprietario = "S";
                }

                // Any non-empty answer is treated as the reply to an earlier question: "S" returns
                // the vehicle, and any other value is a refusal.
                if (!string.IsNullOrEmpty(request.ConfirmacaoAlteracaoDeProprietario))
                {
                    return ValidaVeiculoConfirmacaoAlteracaoDeProprietarioMensagem(request, result);
                }

                string mensagem;

                if (result.Cliente == null)
                {
                    if (pedeConfirmacaoVeiculoSemProprietario)
                    {
                        mensagem = "Veículo sem proprietário cadastrado, deseja cadastrar o cliente como proprietário do veículo?";
                    }
                    else
                    {
                        // With no owner and no question wanted, the request is confirmed silently
                        // so AlteraProprietario records the client as the first owner.
                        request.ConfirmacaoAlteracaoDeProprietario = "S";
                        return result;
                    }
                }
                else
                {
                    mensagem = $@"Veículo já cadastrado para o cliente [{result.ClienteNome}]. Deseja trocar o proprietário do veículo?";
                }

                // Veículo é de outro cliente, pedir confirmação de troca do proprietário
                if (cliente != result.Cliente)
                {
                    // Code 208 and a yes/no dialog signal that the operation needs the user's
                    // answer. That answer is expected back in ConfirmacaoAlteracaoDeProprietario,
                    // which the branch above handles.
                    throw new BeltaroException("Operação necessita de confirmação",
                                            detailedMessage: null,
                                            httpCode: 208,
                                            dialog: ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagem));
                }
            }

            return result;
        }

        public AutoShopOfiFichaSeguimentoModel ValidaVeiculoConfirmacaoAlteracaoDeProprietarioMensagem(AutoShopPlacaCadastradaOutroClienteRequest request, AutoShopOfiFichaSeguimentoModel veiculo)
        {
            // "S" is the only value taken as acceptance; anything else, including "N", raises the
            // refusal message.
            if (request.ConfirmacaoAlteracaoDeProprietario == "S")
            {
                return veiculo;
            }

            throw new BeltaroException("Alteração de proprietário recusada!");
        }

        public void AlteraProprietario(AutoShopPlacaCadastradaOutroClienteRequest request, AutoShopOfiFichaSeguimentoModel veiculo)
        {
            // All three conditions must hold. An empty model from a failed lookup has no chassis,
            // so it is skipped here.
            if ((request.ConfirmacaoAlteracaoDeProprietario == "S") && !(veiculo is null) && !string.IsNullOrEmpty(veiculo.Chassi))
            {
                // Whether an owner existed is captured before Cliente is overwritten on the next
                // line, because it decides between replacing an owner and creating the first one.
                bool proprietario = veiculo.Cliente != null;

                veiculo.Cliente = request.Cliente.Value;
                veiculo.ClienteNome = ObterNomeCliente(request.Cliente.Value);

                if (proprietario)
                {
                    // An existing owner is replaced through the owner module, passing the chassis
                    // and the new client's code and name.
                    new OfiFichaProprietarioModulo().TrocaProprietario(new OfiTrocarProprietarioModel { Chassi = veiculo.Chassi, CodigoCliente = veiculo.Cliente.Value, NomeCliente = veiculo.ClienteNome });
                }
                else
                {
                    GravaProprietario(veiculo);
                }
            }
        }

        private string ObterNomeCliente(int cliente)
        {
            // Returns the client's name from FAT_CLIENTE. It is used to fill ClienteNome before
            // owner records are written.
            return DbContext.ObterScalar<string>(@"select FC.NOME from FAT_CLIENTE FC WHERE FC.CLIENTE = :cliente ", new { cliente });
        }
        #endregion


        #region Métodos da ficha de seguimento full

        public void NovaFichaSeguimento(OfiFichaSeguimento fichaSeguimento, IDbTransaction transaction = null)
        {
            // Chassis and plate are uppercased before the insert so stored keys match the
            // uppercase form used by the lookups and the simplified path.
            fichaSeguimento.Chassi = fichaSeguimento.Chassi?.ToUpper();
            fichaSeguimento.Placa = fichaSeguimento.Placa?.ToUpper();
            DbContext.Execute(SQL_INSERT_OFI_FICHA_SEGUIMENTO, fichaSeguimento, transaction: transaction);
        }

        #endregion

        #region Métodos da ficha de seguimento simples

        /// <summary>
        /// The steps must run in this order: validation checks duplicates before anything is
        /// written, preparation normalizes the keys, the record is saved, and the owner row is
        /// created last. The owner row is written only when Cliente is positive.
        /// </summary>
        public void NovaFichaSeguimentoSimplificada(AutoShopOfiFichaSeguimentoModel model, string metodo = "I", string vinculadoCatalogo = "N")
        {
            model.VinculadoCatalogo = vinculadoCatalogo;

            ValidaFichaSeguimentoSimplificada(model, metodo);

            PreparaFichaSeguimentoSimplificada(model);

            ManterFichaSeguimentoSimplificada(model, metodo);

            GravaProprietario(model);          
        }

        private void GravaProprietario(AutoShopOfiFichaSeguimentoModel model)
        {
            // Grava cliente como proprietário
            if (model.Cliente > 0)
            {
                // NomeUsuario holds the client name cut to 40 characters. The seller is resolved
                // from the company, branch and user on the model.
                var fichaProprietario = new OfiFichaProprietarioResumidaModel
                {
                    Chassi = model.Chassi,
                    Cliente = model.Cliente!.Value,
                    DtaUltAlteracao = DateTime.Now,
                    NomeUsuario = model.ClienteNome.Truncate(40),
                    ProprietarioAtual = 'S',
                    UsuarioVeiculo = 'P',
                    Vendedor = new FatVendedorModulo().ObterVendedorNome(model.Empresa, model.Revenda, model.Usuario)
                };

                new FuncoesGeraisOficinaModulo().CriaRegistroOfiFichaProprietario(fichaProprietario);
            }
        }

        public void ValidaFichaSeguimentoSimplificada(AutoShopOfiFichaSeguimentoModel request, string metodo)
        {
            ExceptionList exceptionList = new ExceptionList();

            if (metodo == "I")
            {
                // Validation runs before preparation, so the same ToUpper and Truncate used by
                // PreparaFichaSeguimentoSimplificada are applied here. That way the duplicate
                // check looks for the value that will actually be stored.
                if (ChassiCadastrado(request.Chassi?.ToUpper().Truncate(17)))
                {
                    exceptionList.AddMessage("Chassi já cadastrado.");
                }
                if (PlacaCadastrada(request.Placa?.ToUpper().Truncate(7)))
                {
                    exceptionList.AddMessage("Placa já cadastrada.");
                }
            }
            if (request.Empresa <= 0)
            {
                exceptionList.AddMessage("Empresa não informada.");
            }
            if (request.Revenda <= 0)
            {
                exceptionList.AddMessage("Revenda não informada.");
            }
            if (string.IsNullOrEmpty(request.Chassi))
            {
                exceptionList.AddMessage("Chassi não informado.");
            }
            if (string.IsNullOrEmpty(request.Placa))
            {
                exceptionList.AddMessage("Placa não informada.");
            }
            if (string.IsNullOrEmpty(request.Modelo))
            {
                exceptionList.AddMessage("Modelo não informado.");
            }
            // Combustivel and TipoVeiculo are characters, and a space means not informed. Any
            // other character passes.
            if (request.Combustivel == ' ')
            {
                exceptionList.AddMessage("Combustível não informado.");
            }
            if (string.IsNullOrEmpty(request.Cor))
            {
                exceptionList.AddMessage("Cor não informada.");
            }
            if (request.Categoria <= 0)
            {
                exceptionList.AddMessage("Categoria não informada.");
            }
            if (request.TipoVeiculo == ' ')
            {
                exceptionList.AddMessage("Tipo do veículo não informado.");
            }

            exceptionList.RaiseBeltaroException();
        }

        private void PreparaFichaSeguimentoSimplificada(AutoShopOfiFichaSeguimentoModel model)
        {
            // An existing first-sale date is kept; otherwise one is derived from the manufacture
            // or model year.
            model.DtaPrimeiraVenda = DataPrimeiraVendaCadastroSimples(model.DtaPrimeiraVenda, model.AnoFabricacao, model.AnoModelo);
            model.Chassi = model.Chassi?.ToUpper().Truncate(17);
            model.Placa = model.Placa?.ToUpper().Truncate(7);

            // The name is loaded only for a positive client. GravaProprietario later uses it as
            // NomeUsuario.
            if (model.Cliente > 0)
            {
                model.ClienteNome = ObterNomeCliente((int)model.Cliente);
            }
        }

        /// <summary>
        /// "I" builds an insert from the model's properties. "A" builds an update keyed by chassis,
        /// but only when the stored record differs. Any other code does nothing. The statement runs
        /// and the before and after states are logged.
        /// </summary>
        private void ManterFichaSeguimentoSimplificada(AutoShopOfiFichaSeguimentoModel model, string metodo)
        {
            string SQL = null;
            AutoShopOfiFichaSeguimentoModel modelCarregado;


            // Salvar
            if (metodo == "I")
            {
                SQL = CNPUtils.MontaSQLInsert(model, "OFI_FICHA_SEGUIMENTO");
                // On insert there is no earlier state, so the model itself is passed to the log as
                // the loaded record.
                modelCarregado = model;
            }

            // Alterar
            else if (metodo == "A")
            {
                var ofiFichaSeguimentoRequest = new AutoShopFichaSeguimentoRequest();

                // Only the chassis is set, so the lookup returns that single vehicle and not every
                // vehicle the client owns.
                ofiFichaSeguimentoRequest.Chassi = model.Chassi;

                // A busca só pode ser por chassi, porque o modelo request diz que pode trazer todos os veículos pertencentes ao cliente selecionado

                modelCarregado = ObterFichasSeguimento(ofiFichaSeguimentoRequest)?[0];

                if (modelCarregado is not null)
                {
                    // Usuario is not among the queried columns, so it is copied onto the loaded
                    // record. Otherwise it alone would make the two serialized forms differ.
                    modelCarregado.Usuario = model.Usuario;
                }

                // Se os objetos forem iguais não necessita realizar update
                if (JsonConvert.SerializeObject(model) == JsonConvert.SerializeObject(modelCarregado))
                {
                    return;
                }

                SQL = CNPUtils.MontaSQLUpdate(model, "OFI_FICHA_SEGUIMENTO");
                // :Chassi is bound from the model, whose chassis was already uppercased and
                // truncated by preparation.
                SQL += " Where CHASSI = :Chassi ";
            }
            else
            {
                // Method codes other than "I" and "A" skip both the write and the log.
                return;
            }

            // Grava o registo alteração no banco de dados
            DbContext.Execute(SQL, model);

            // Grava o log. Grava apenas se realmente houve alteração
            new FuncoesGerais().GravaLogAlteracao(1, 1, metodo, "OFI_FICHA_SEGUIMENTO", model.Chassi ?? "", modelCarregado, model);
        }

        public void AtualizaFichaSeguimentoSimplificada(OfiFichaSeguimento fichaSeguimento, IDbTransaction transaction = null)
        {
            // Uses the fixed simplified update statement with the caller's transaction, after
            // uppercasing chassis and plate like the insert.
            fichaSeguimento.Chassi = fichaSeguimento.Chassi?.ToUpper();
            fichaSeguimento.Placa = fichaSeguimento.Placa?.ToUpper();
            DbContext.Execute(SQL_UPDATE_OFI_FICHA_SEGUIMENTO_SIMPLES, fichaSeguimento, transaction: transaction);
        }

        // Metodo para a ficha de seguimento full
        public void AtualizaFichaSeguimentoCompleta(OfiFichaSeguimento fichaSeguimento)
        {
            // Same normalization as the simplified update, but it runs the full update statement
            // without a transaction.
            fichaSeguimento.Chassi = fichaSeguimento.Chassi?.ToUpper();
            fichaSeguimento.Placa = fichaSeguimento.Placa?.ToUpper();
            DbContext.Execute(SQL_UPDATE_OFI_FICHA_SEGUIMENTO_COMPLETA, fichaSeguimento);
        }

        #endregion

        #region Métodos de apoio ficha de seguimento simplificada


        /// <summary>
        /// Runs the same validate, prepare and persist sequence as NovaFichaSeguimentoSimplificada,
        /// defaulting to "A". Unlike that method, it writes no owner record.
        /// </summary>
        public void AtualizaFichaSeguimentoSimplificada(AutoShopOfiFichaSeguimentoModel model, string metodo = "A")
        {
            ValidaFichaSeguimentoSimplificada(model, metodo);

            PreparaFichaSeguimentoSimplificada(model);

            ManterFichaSeguimentoSimplificada(model, metodo);
        }

        public void CarregarDataPrimeiraVendaCadastroSimples(OfiFichaSeguimento fichaSeguimento)
        {
            fichaSeguimento.DtaPrimeiraVenda = DataPrimeiraVendaCadastroSimples(fichaSeguimento.DtaPrimeiraVenda, fichaSeguimento.AnoFabricacao, fichaSeguimento.AnoModelo);
        }

        /// <summary>
        /// Keeps a given date. Otherwise it uses the manufacture year, then the model year, as long
        /// as the year is above 1900. For example, null, 0 and 2019 give a date built from the year
        /// 2019 alone. With no usable year it returns null.
        /// </summary>
        public DateTime? DataPrimeiraVendaCadastroSimples(DateTime? dtaPrimeiraVenda, int anoFabricacao, int anoModelo)
        {
            if (dtaPrimeiraVenda != null)
            {
                return dtaPrimeiraVenda;
            }
            if (anoFabricacao > 1900)
            {
                return new DateTimeBeltaro(year: anoFabricacao).ToDateTime();
            }
            else if (anoModelo > 1900)
            {
                return new DateTimeBeltaro(year: anoModelo).ToDateTime();
            }
            return null;
        }

        public List<IDictionary<string, object>> SQL_BuscaOpcionais_OfiFichaSeguimento(string pfChassi, string pfModelo)
        {
            //Método de BUSCA, para abranger a filial ativa em eventuais bancos compartilhados.
            string vSQL = " select fo.OPCIONAL " +
                          "   from ofi_ficha_seguimento fs, " +
                          "        ofi_ficha_opcional fo " +
                          "  where fs.chassi = fo.chassi " +
                          "    and fo.EMPRESA = fs.Empresa " +
                          "    and fo.CHASSI = :pfChassi " +
                          "    and fo.MODELO = :pfModelo ";

            // Returns one dictionary per row holding OPCIONAL, for options matching both chassis
            // and model. The join also requires the option's company to equal the record's
            // company.
            return DbContext.ToListDictionary(vSQL, new { pfChassi, pfModelo });
        }

        #endregion

        #region Demais métodos

        /// <summary>
        /// Sets KM_MEDIA to current km divided by the days from first sale (or sale) to the last km
        /// update, times 30, giving a monthly average. For example, 9000 km over 90 days gives 9000
        /// / 90 * 30 = 3000. Rows are skipped when km is zero, dates are missing or out of order,
        /// or the result falls outside 1 to 9999999.
        /// </summary>
        public string RecalculaKMMedia(string marca, string familia, int radioTipoSelecao)
        {
            string SQL;

            if (Conexao.GetInstance().BancoDeDados == "SQLSERVER")
            {
                // On SQL Server the dates are converted to int so that subtracting them yields a
                // day count. The other branch subtracts the dates directly.
                SQL = "update OFI_FICHA_SEGUIMENTO set KM_MEDIA = round(KM_ATUAL / round(convert(int,DTA_ATUALIZACAO_KM) - coalesce(convert(int,DTA_PRIMEIRA_VENDA), convert(int,DTA_VENDA)),0) * 30,0) " +
                      "                               where KM_ATUAL > 0   and DTA_ATUALIZACAO_KM is not null and ((DTA_PRIMEIRA_VENDA is not null) or (DTA_VENDA is not null)) and coalesce(DTA_PRIMEIRA_VENDA, DTA_VENDA) < " +
                      "                               DTA_ATUALIZACAO_KM  and (round(convert(int,DTA_ATUALIZACAO_KM) - coalesce(convert(int,DTA_PRIMEIRA_VENDA), convert(int,DTA_VENDA)),0) * 30) > 0 and round(convert(int,KM_ATUAL) / " +
                      "                               round(convert(int,DTA_ATUALIZACAO_KM) - coalesce(convert(int,DTA_PRIMEIRA_VENDA), convert(int,DTA_VENDA)),0) * 30,0) between 1 and 9999999 ";
            }
            else
            {
                SQL = @"update OFI_FICHA_SEGUIMENTO 
                        set KM_MEDIA = round(KM_ATUAL / round(DTA_ATUALIZACAO_KM - coalesce(DTA_PRIMEIRA_VENDA, DTA_VENDA)) * 30) where KM_ATUAL > 0 and DTA_ATUALIZACAO_KM is not null and ((DTA_PRIMEIRA_VENDA is not null) 
                        or (DTA_VENDA is not null)) and coalesce(DTA_PRIMEIRA_VENDA, DTA_VENDA) < DTA_ATUALIZACAO_KM and (round(DTA_ATUALIZACAO_KM - coalesce(DTA_PRIMEIRA_VENDA, DTA_VENDA)) * 30) > 0 
                        and round(KM_ATUAL / round(DTA_ATUALIZACAO_KM - coalesce(DTA_PRIMEIRA_VENDA, DTA_VENDA)) * 30) between 1 and 9999999 ";
            }

            // Limits the update to models of the given brand; single quotes in the brand are
            // doubled. The brand literal and the subquery parenthesis are closed in the branches
            // below.
            SQL = SQL + " and MODELO in (select MD.MODELO from VEI_MODELO MD, VEI_FAMILIA FM where MD.EMPRESA = FM.EMPRESA and MD.FAMILIA = FM.FAMILIA and MD.EMPRESA = OFI_FICHA_SEGUIMENTO.EMPRESA and MD.MODELO = OFI_FICHA_SEGUIMENTO.MODELO" +
                    "     and FM.MARCA = '" + marca?.Replace("'", "''");

            // Selection 0 narrows the update to one family by its description; any other value
            // updates the whole brand.
            if (radioTipoSelecao == 0)
            {
                // Both null and the text "null" count as no family. The method returns a message
                // instead of throwing.
                if (familia == null || familia == "null")
                {
                    return ("Selecione uma familia para continuar.");
                }

                // Closes the brand literal, adds the family description with its quotes doubled,
                // and closes the subquery.
                SQL = SQL + "' and FM.DES_FAMILIA = '" + familia.Replace("'", "''") + "')";
            }
            else
            {
#pragma warning disable S1643 // Strings should not be concatenated using '+' in a loop
                SQL = SQL + "')";
#pragma warning restore S1643 // Strings should not be concatenated using '+' in a loop
            }

            // The statement runs through the connection singleton, not DbContext, and without a
            // transaction. The success text is returned whatever the number of rows affected.
            Conexao.GetInstance().ManipulasiData(SQL);
            return ("Operação realizada com sucesso.");
        }

        public IDictionary<string, object> DictionaryOfiFichaSeguimento(string chassi, DbTransaction conexao = null)
        {
            //Método de BUSCA, para abranger a filial ativa em eventuais bancos compartilhados.
            string vSQL = @"Select * from OFI_FICHA_SEGUIMENTO where CHASSI = :chassi";

            // Returns every column of the chassis's record as one dictionary. The DbTransaction is
            // passed on as IDbTransaction.
            return DbContext.ToDictionary(vSQL, new { chassi }, (IDbTransaction)conexao);
        }

        public List<PerfilFrota> MostrarPerfilFrota(int usuario, int cliente)
        {
            FuncoesGerais vcPermissao = new FuncoesGerais();
            // The query runs only if the user holds function 235; otherwise the exception message
            // names that function number.
            if (!vcPermissao.PermissaoFuncao(usuario, 235, null))
            {
                throw new BeltaroException($"Usuário não possui permissão para esta função.\r\nFunção [{235}].");
            }
            // Groups the client's vehicles by insurance flag, brand, model, lien, manufacture year
            // and segment, and returns counts plus average value and km. The inner join keeps only
            // vehicles whose current owner is the client. The left join keeps vehicles without a
            // segment. The lien CAST to VARCHAR(13) fits the longest label, "Não Informado", at 13
            // characters.
            string vSQL = @"select   
                                 case                                                                  
                                 when OFP.DTA_VEN_SEGURO is null then 'Não' 
                                 when OFP.DTA_VEN_SEGURO is not null then 'Sim'
                                 end PossuiSeguro, 

                                 COUNT(*) Quantidade, 
                                 GM.MARCA as Marca, 
                                 OFS.MODELO as Modelo, 

                                 CAST(case OFS.ONUS 
                                 when 'F' then 'Financiamento' 
                                 when 'A' then 'Alienação'                                            
                                 when 'N' then 'Não Possui' 
                                 else 'Não Informado' end AS VARCHAR(13)) Onus, 

                                OFS.ANO_FABRICACAO as AnoFabricacao,
                                AVG(OFS.VALOR_ABRIRAZODO) ValorAbrirazodo, 
                                OS.DES_SEGUIMENTO as DesSeguimento, 
                                AVG(OFS.KM_MEDIA) KmMedia 

                       from OFI_FICHA_SEGUIMENTO OFS 
                       inner join OFI_FICHA_PROPRIETARIO OFP on 
                           (OFS.CHASSI = OFP.CHASSI AND 
                            OFP.PROPRIETARIO_ATUAL = 'S') 
                       left join OFI_SEGUIMENTO OS on 
                           (OFS.SEGUIMENTO = OS.SEGUIMENTO ) 
                       inner join      VEI_MODELO VM on 
                           (VM.EMPRESA = OFS.EMPRESA AND 
                             VM.MODELO  = OFS.MODELO) 
                       inner join      VEI_FAMILIA FM on 
                          (VM.EMPRESA = FM.EMPRESA AND 
                           VM.FAMILIA = FM.FAMILIA) 
                       inner join      GER_MARCA GM ON 
                           (FM.MARCA = GM.MARCA) 
                       where OFP.CLIENTE = :cliente
                       GROUP BY case when OFP.DTA_VEN_SEGURO is null then 'Não' 
                                     when OFP.DTA_VEN_SEGURO is not null then 'Sim' end, 
                                                GM.MARCA, 
                                                OFS.MODELO,
                                                OFS.ONUS, 
                                                OFS.ANO_FABRICACAO,
                                                OS.DES_SEGUIMENTO ";
            return DbContext.ObterLista<PerfilFrota>(vSQL, new { cliente });
        }


        #endregion
    }
}
