/*
 * Loads, validates and updates a sales service record (a "ficha") and its main contact, and builds
 * the screen data around it: interest, pending activities, per-stage status, transfer candidates,
 * history and a paged client search. Most methods first resolve the ficha's main contact through
 * the shared cacAtividadeModulo and write it into the filter's Contato. Changing the interest is
 * split in two calls. ValidarAtualizaDadosFichaAtendimento checks required fields and throws a
 * status-208 confirmation when the new/used class would change. AtualizaDadosFichaAtendimento
 * repeats none of those checks; it either closes the ficha with a desistance and opens a new one,
 * or updates the interest in place.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.Extensions;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public class FichaAtendimentoModulo
    {
        /// <summary>
        /// Activity code written both on the providence and on the activity that
        /// AtualizaInteresseFicha records; ObterHistorico leaves out providences with this code.
        /// </summary>
        const string ATIVIDADE = "FSR";
        /// <summary>
        /// Short motive description that BuscaMotivoECadastra looks up, or registers if absent, for
        /// the desistance in AlteraInteresseFicha; the longer constant below goes into that
        /// desistance's comment.
        /// </summary>
        const string MOTIVO_ALTERACAO_INTERESSE = "ALTERACAO INTERESSE DA FICHA";
        const string MOTIVO_ALTERACAO_INTERESSE_COMPLETO = "OUTROS PRATICA COMERCIAL - ALTERACAO DE INTERESSE DA FICHA PELO CLIENTE";

        //Variáveis do Módulo
        CacAtividadeModulo cacAtividadeModulo = new CacAtividadeModulo();
        /// <summary>
        /// Both module fields are shared by every method of the instance; only ObterPendencia
        /// creates its own CacAtividadeModulo.
        /// </summary>
        CacInteresseModulo cacInteresseModulo = new CacInteresseModulo();

        #region "Buscar dados da Ficha de Atendimento"

        /// <summary>
        /// Returns null when the contact query finds no row. If it returns several rows, for
        /// example several proposals whose situation is not '8', each row rebuilds the model, so
        /// the last row wins. pFiltro.Contato is overwritten with the main contact before any query
        /// runs.
        /// </summary>
        public FichaAtendimentoModel ObterDadosFichaAtendimento(FiltroFichaAtendimentoModel pFiltro)
        {
            FichaAtendimentoModel ficha = null;
            //Buscando CONTATO PRINCIPAL
            pFiltro.Contato = cacAtividadeModulo.ObterContatoPrincipal(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha);

            //Buscando dados
            string sSql = "";
            // Stays empty when the ficha has no CAC_FICHA row; if more than one row came back, the
            // last one would be kept.
            string Temperatura = "";
            sSql = "  select TEMPERATURA" +
                   "     from CAC_FICHA" +
                   "    where EMPRESA = " + pFiltro.Empresa +
                   "     and REVENDA = " + pFiltro.Revenda +
                   "     and FICHA = " + pFiltro.Ficha;

            foreach (System.Data.DataRow row in Conexao.GetInstance().GetData(sSql, null).Tables[0].Rows)
            {
                Temperatura = row["TEMPERATURA"].ToString();
            }

            // Colour and model are taken first from the proposal's vehicle, then from its order
            // (pedido), and finally from the interest row itself. Proposals with SITUACAO '8' are
            // left out of the join, so they never set the colour, model or TemProposta.
            sSql = $@"select CC.EMPRESA,
                                   CC.REVENDA,
                                   CC.CONTATO,
                                   CC.NOVO_USADO,
                                   CI.DTA_FECHAMENTO,
                                   VF.FAMILIA,
                                   VF.MARCA,
                                   VM.MODELO,
                                   COALESCE(VV.COR,COALESCE(VPE.COR,CI.COR)) COR,
                                   COALESCE(VV.COR_INTERNA,COALESCE(VPE.COR_INTERNA,CI.COR_INTERNA)) COR_INTERNA,
                                   FC.CLIENTE,
                                   FC.NOME as NomeCliente,
                                   CI.CODIGO_MARCA,
                                   CI.CODIGO_MODELO,
                                   CI.VERSAO_MODELO,
                                   CI.ANO,
                                   VP.PROPOSTA
                              from CAC_CONTATO CC
                             inner join CAC_INTERESSE CI ON (CC.EMPRESA = CI.EMPRESA AND CC.REVENDA = CI.REVENDA AND CC.CONTATO = CI.CONTATO)
                              left outer join VEI_PROPOSTA VP ON (VP.EMPRESA = CC.EMPRESA AND VP.REVENDA = CC.REVENDA AND  VP.CONTATO = CC.CONTATO AND VP.SITUACAO <> '8')
                              left outer join VEI_VEICULO VV ON (VV.EMPRESA = VP.EMPRESA AND VV.VEICULO = VP.VEICULO)
                              left outer join VEI_PEDIDO VPE ON (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
                              left outer join VEI_MODELO VM ON (VM.EMPRESA = CC.EMPRESA AND VM.MODELO = COALESCE(VV.MODELO,COALESCE(VPE.MODELO,CI.MODELO)))
                              left outer join VEI_FAMILIA VF ON (VF.EMPRESA = CC.EMPRESA AND VF.FAMILIA = COALESCE(VM.FAMILIA,CI.FAMILIA))
                              left outer join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                             where CC.EMPRESA = {pFiltro.Empresa}
                               and CC.REVENDA = {pFiltro.Revenda}
                               and CC.CONTATO = {pFiltro.Contato}";

            foreach (System.Data.DataRow row in Conexao.GetInstance().GetData(sSql, null).Tables[0].Rows)
            {
                VeiCorModulo veiCorModulo = new VeiCorModulo();
                VeiModeloModulo veiModeloModulo = new VeiModeloModulo();
                VeiFamiliaModulo veiFamiliaModulo = new VeiFamiliaModulo();

                // Maps the contact's NOVO_USADO to the numeric interest: N gives 0, U gives 1 and
                // C gives 2. Any other value, including an empty one, keeps 0 and so reads like N.
                int Interesse = 0;
                switch (row["NOVO_USADO"].ToString())
                {
                    case "N":
                        Interesse = 0;
                        break;
                    case "U":
                        Interesse = 1;
                        break;
                    case "C":
                        Interesse = 2;
                        break;
                }

                string dtaEntrega = "";
                // This lookup does not depend on the row, so every row gets the same delivery
                // date. The activity code is passed with its own single quotes.
                CacAtividadeModel cacAtividade = cacAtividadeModulo.GetCacAtividade(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha, "'ENT'");
                // PrevisaoEntrega stays an empty string when there is no such activity or it has
                // no scheduled date. Otherwise it is formatted as day/month/year with hours and
                // minutes.
                if (cacAtividade != null)
                {
                    if (cacAtividade.DtaContatoAgendado.HasValue)
                    {
                        dtaEntrega = cacAtividade.DtaContatoAgendado.Value.ToString("dd/MM/yyyy HH:mm");
                    }
                }

                // TemProposta is true only when a proposal number above zero came back from the
                // left join. PrevisaoEmplacamento comes from a separate module built from the same
                // company, branch, contact and ficha.
                ficha = new FichaAtendimentoModel()
                {
                    Temperatura = Temperatura,
                    Interesse = Interesse,
                    FamiliaInteresse = row["FAMILIA"].ToString().ToInt(),
                    ModeloInteresse = row["MODELO"].ToString(),
                    CorExternaInteresse = row["COR"].ToString(),
                    CorInternaInteresse = row["COR_INTERNA"].ToString(),

                    //Buscando previsão de entrega
                    PrevisaoEntrega = dtaEntrega,
                    PrevisaoEmplacamento = new PrevisaoEmplacamentoModulo(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, pFiltro.Ficha).Obter(true).DataEmplacamento,

                    //Buscando Cliente
                    Cliente = row["CLIENTE"].ToString().ToInt(),
                    NomeCliente = row["NomeCliente"].ToString(),

                    //Buscando Veiculo
                    CodigoMarca = row["CODIGO_MARCA"].ToString().ToInt(),
                    CodigoModelo = row["CODIGO_MODELO"].ToString().ToInt(),
                    AnoModelo = row["ANO"].ToString().ToInt(),
                    VersaoModelo = row["VERSAO_MODELO"].ToString().ToInt(),
                    TemProposta = row["PROPOSTA"].ToString().ToInt() > 0
                };
            }
            return ficha;
        }
        #endregion

        #region "Método salvar dados Ficha de Ficha"
        /// <summary>
        /// Checks the request before an interest change. Every check adds its message to one list
        /// before the single raise below, so one call can collect several missing fields.
        /// </summary>
        public void ValidarAtualizaDadosFichaAtendimento(AtualizaFichaAtendimentoModel pFiltro)
        {

            //Validações
            //Capturando os erros
            ExceptionList exceptionList = new ExceptionList();
            if (pFiltro.Empresa <= 0)
            {
                exceptionList.AddMessage("Empresa não informada.");
            }

            if (pFiltro.Revenda <= 0)
            {
                exceptionList.AddMessage("Revenda não informada.");
            }

            if (pFiltro.Ficha <= 0)
            {
                exceptionList.AddMessage("Ficha não informada.");
            }

            // Used interest is described by brand, model, year and version codes. Novo and Comum
            // are described by family, model and colours. Only the set that matches the chosen
            // interest is required.
            if (pFiltro.Interesse == EnumCacContatoNewUsado.Usado)
            {
                if (pFiltro.CodigoMarca.GetValueOrDefault() <= 0)
                {
                    exceptionList.AddMessage("Marca não informada.");
                }

                if (pFiltro.CodigoModelo.GetValueOrDefault() <= 0)
                {
                    exceptionList.AddMessage("Modelo não informado.");
                }

                if (pFiltro.AnoModelo.GetValueOrDefault() <= 0)
                {
                    exceptionList.AddMessage("Ano não informado.");
                }

                if (pFiltro.VersaoModelo.GetValueOrDefault() <= 0)
                {
                    exceptionList.AddMessage("Versão não informada.");
                }
            }
            else
            {
                if (pFiltro.Familia.GetValueOrDefault() <= 0)
                {
                    exceptionList.AddMessage("Família não informada.");
                }


                // "-1" for the model and the text "null" for the colours count as missing.
                // AtualizaInteresseFicha writes "-1" into Modelo for used interest, which is the
                // same value.
                if (String.IsNullOrEmpty(pFiltro.Modelo) || pFiltro.Modelo == "-1")
                {
                    exceptionList.AddMessage("Modelo não informado.");
                }

                if (String.IsNullOrEmpty(pFiltro.CorExterna) || pFiltro.CorExterna == "null")
                {
                    exceptionList.AddMessage("Cor externa não informada.");
                }

                if (String.IsNullOrEmpty(pFiltro.CorInterna) || pFiltro.CorInterna == "null")
                {
                    exceptionList.AddMessage("Cor interna não informada.");
                }
            }

            // Raised with HTTP 412 (PreconditionFailed). When it throws, the contact and interest
            // lookups below do not run.
            exceptionList.RaiseBeltaroException(System.Net.HttpStatusCode.PreconditionFailed);

            // Comum maps to "N" here, as Novo does, because the comparison is against the
            // interest's intended new/used value. Switching between Novo and Comum therefore asks
            // for no confirmation, just as AtualizaDadosFichaAtendimento opens no new ficha for
            // it.
            string sLcNovoUsado = "";
            switch (pFiltro.Interesse)
            {
                case EnumCacContatoNewUsado.Novo:
                    sLcNovoUsado = "N";
                    break;
                case EnumCacContatoNewUsado.Usado:
                    sLcNovoUsado = "U";
                    break;
                case EnumCacContatoNewUsado.Comum:
                    sLcNovoUsado = "N";
                    break;
            }

            //Buscando CONTATO PRINCIPAL
            pFiltro.Contato = cacAtividadeModulo.ObterContatoPrincipal(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha);

            //Buscando INTERESSE atual
            long SequencyInteresse = cacInteresseModulo.ObterInteresseContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato);
            string sLcNovoUsadoAtual = cacInteresseModulo.ObterInteressePretendidoNU(SequencyInteresse);

            // A change between N and U throws an exception with status 208 and a yes/no dialog, so
            // the change waits for the user's answer instead of failing. When the class is
            // unchanged, the method returns normally.
            if (sLcNovoUsado != sLcNovoUsadoAtual)
            {
                string msg = "Confirma alteração do interesse da ficha?";
                ExceptionManager.BeltaroDialogConfirmationModel dialog = ExceptionManager.ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                    msg, null, null, null, null, null, null);
                throw new ExceptionManager.BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialog);
            }
        }

        /// <summary>
        /// Applies an interest change that has already been validated. Two codes come from the
        /// interest. sLcNovoUsado keeps C for Comum and is written to CAC_CONTATO. sLcNovoVeiculo
        /// folds Comum into N and is compared with the stored interest. For example, a stored "N"
        /// with a Comum request gives "N" == "N", so the ficha is updated in place with NOVO_USADO
        /// 'C'. A Usado request gives "U" != "N", so a new ficha is created.
        /// </summary>
        public string AtualizaDadosFichaAtendimento(AtualizaFichaAtendimentoModel pFiltro)
        {
            string msgReturn;
            string sLcNovoUsado = "";
            string sLcNovoVeiculo = "";
            switch (pFiltro.Interesse)
            {
                case EnumCacContatoNewUsado.Novo:
                    sLcNovoUsado = "N";
                    sLcNovoVeiculo = "N";
                    break;
                case EnumCacContatoNewUsado.Usado:
                    sLcNovoUsado = "U";
                    sLcNovoVeiculo = "U";
                    break;
                case EnumCacContatoNewUsado.Comum:
                    sLcNovoUsado = "C";
                    sLcNovoVeiculo = "N";
                    break;
            }

            //Buscando CONTATO PRINCIPAL
            pFiltro.Contato = cacAtividadeModulo.ObterContatoPrincipal(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha);

            //Buscando INTERESSE
            long Interesse = cacInteresseModulo.ObterInteresseContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato);
            CacInteresseModel interesseAnterior = cacInteresseModulo.ObterDadosInteresse(Interesse);
                     
            // Reads the contact channel of the ficha's main contact through the contact's
            // activities; DISTINCT may still return several rows, and only the first is used.
            // Rows[0] needs at least one activity row for the contact; without one, the indexer
            // throws before any change is made.
            int formaContato = (Conexao.GetInstance().GetData($@"select DISTINCT CC.FORMA_CONTATO
                                                                          from CAC_ATIVIDADE CA
                                                                         inner join CAC_FICHA CF on(CF.EMPRESA = CA.EMPRESA and
                                                                                                    CF.REVENDA = CA.REVENDA and
                                                                                                    CF.FICHA = CA.FICHA)
                                                                         inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and
                                                                                                      CC.REVENDA = CF.REVENDA and
                                                                                                      CC.CONTATO = CF.CONTATO_PRINCIPAL)
                                                                         where CA.EMPRESA = {pFiltro.Empresa}
                                                                           and CA.REVENDA = {pFiltro.Revenda}
                                                                           and CA.CONTATO = {pFiltro.Contato}", null).Tables[0].Rows[0][0].ToString().ToInt());          
                        
            // PretendidoNu belongs to the interest read before any change, so the choice rests on
            // the stored state and not on CAC_CONTATO.
            if (sLcNovoVeiculo != interesseAnterior.PretendidoNu)
            {
                //Alterando novo usado e gerando nova ficha
                try
                {
                    // In the new-ficha branch the request's channel is kept when it is positive
                    // and only filled from the lookup otherwise. The in-place branch below always
                    // replaces it with the looked-up value.
                    if (pFiltro.FormaContato <= 0)
                        pFiltro.FormaContato = formaContato;

                    CacContatoFichaModel retorno = this.AlteraInteresseFicha(pFiltro, interesseAnterior);
                    msgReturn = $"Nova Ficha Criada [{retorno.Ficha}]";
                }
                catch (Exception ex)
                {

                    // Both branches rethrow a plain Exception whose message is the step's prefix
                    // followed by the original message.
                    throw new Exception("Erro na geração da nova ficha - " + ex.Message);
                }

            }
            else
            {
                //Método que atualiza interesse e modelo de interesse da ficha
                try
                {
                    pFiltro.FormaContato = formaContato;
                    this.AtualizaInteresseFicha(pFiltro, sLcNovoUsado);
                    msgReturn = "Ficha de Atendimento atualizada com sucesso!";
                }
                catch (Exception ex)
                {
                    throw new Exception("Erro na atualização da Ficha de Atendimento - " + ex.Message);
                }
            }

            return msgReturn;
        }

        /// <summary>
        /// Closes the current ficha with a desistance, then opens a new ficha for the new interest.
        /// The desistance uses the request's channel and the motive found or registered under type
        /// "V". The new ficha copies the seller, client, channel and traffic origin from the
        /// contact, read after the desistance. The client's current vehicle comes from the previous
        /// interest. The interest fields come from the request.
        /// </summary>
        private CacContatoFichaModel AlteraInteresseFicha(AtualizaFichaAtendimentoModel pFiltro, CacInteresseModel InteresseAnterior)
        {
            //Desistencia do interesse da ficha atual
            DesistenciaModel desitencia = new DesistenciaModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contato = pFiltro.Contato,
                Ficha = pFiltro.Ficha,
                FormaContato = pFiltro.FormaContato,
                Motivo = new GerMotivoModulo().BuscaMotivoECadastra(pFiltro.Empresa, pFiltro.Revenda, "V", MOTIVO_ALTERACAO_INTERESSE),
                Usuario = pFiltro.CodigoUsuario,
                Comentario = MOTIVO_ALTERACAO_INTERESSE_COMPLETO
            };
            DesistenciaModulo desistenciaModulo = new DesistenciaModulo();
            desistenciaModulo.RegistrarDesistenciaFicha(desitencia, true);

            var contato = new CacContatoModulo().DadosContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, null);



            //Gerando nova ficha com base no novo interesse
            var registrarNovaFicha = new FiltroCacContatoModel()
            {
                empresa = pFiltro.Empresa,
                revenda = pFiltro.Revenda,
                codigoUsuario = pFiltro.CodigoUsuario,
                vendedorEncaminhado = contato.UsuarioEncaminhado,
                cliente = contato.Cliente,
                clienteMarca = InteresseAnterior.ClienteMarca,
                marcaVeiculoCliente = InteresseAnterior.MarcaClienteAtual,
                modeloVeiculoCliente = InteresseAnterior.ModeloVeiculoAtual,
                formaContato = contato.FormaContato,
                origemTrafego = contato.OrigemTrafego,
                interessePor = pFiltro.Interesse,
                familiaVeiculoInteresse = pFiltro.Familia.ToString(),
                modeloVeiculoInteresse = pFiltro.Modelo,
                corExterna = pFiltro.CorExterna,
                corInterna = pFiltro.CorInterna,
                CodigoMarca = pFiltro.CodigoMarca,
                CodigoModelo = pFiltro.CodigoModelo,
                AnoModelo = pFiltro.AnoModelo,
                VersaoModelo = pFiltro.VersaoModelo,
                descricao = $"NOVA FICHA GERADA APÓS ALTERAÇÃO DE VEICULO DE INTERESSE DA FICHA: {pFiltro.Ficha}"
            };

            CacContatoModulo cacContatoModulo = new CacContatoModulo();
            // Familia is a nullable value turned into a string for the new ficha; a null family
            // gives an empty string, and ToInt turns it back into a number for the CBU family
            // check that ValidaParametros receives.
            cacContatoModulo.ValidaParametros(registrarNovaFicha, new VeiFamiliaModulo().VerificaFamiliaCBU(registrarNovaFicha.empresa, registrarNovaFicha.familiaVeiculoInteresse.ToInt()), false);
            // The department of the forwarded seller is passed to RegistrarAtendimento, so the
            // seller must be resolved before the ficha is registered.
            int departamentoVendedor = new FatVendedorModulo().ObterDepartamento(registrarNovaFicha.empresa, registrarNovaFicha.revenda, registrarNovaFicha.vendedorEncaminhado);
            CacContatoFichaModel retorno = cacContatoModulo.RegistrarAtendimento(registrarNovaFicha, departamentoVendedor, true, 1, "N", false);
            return retorno;
        }

        /// <summary>
        /// Updates the interest of the current ficha in place. It refuses when the contact has a
        /// proposal whose situation is non-empty and not '8', which is the same situation the read
        /// query leaves out. It then writes NOVO_USADO and the interest row, and records a
        /// providence and an activity under the ATIVIDADE code.
        /// </summary>
        private void AtualizaInteresseFicha(AtualizaFichaAtendimentoModel pFiltro, string sLcNovoUsado)
        {
            string sSql = "";

            //Validar se tem proposta para a ficha
            VeiPropostaModulo veiPropostaModulo = new VeiPropostaModulo();
            var veiPropostaId = veiPropostaModulo.ObterPropostaFicha(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato);
            if (veiPropostaId > 0)
            {
                var situacaoVeiPropostaId = veiPropostaModulo.VeiPropostaSituacao(pFiltro.Empresa, pFiltro.Revenda, veiPropostaId);

                // An empty situation, or situation '8', lets the update go on even when a proposal
                // number was found.
                if (!string.IsNullOrEmpty(situacaoVeiPropostaId) && situacaoVeiPropostaId != "8")
                    throw new Exception("Ficha com proposta, não é possível alterar o interesse.");
            }

            //Atualizar NOVO_USADO CAC_CONTATO
            sSql = " update CAC_CONTATO " +
                    "   set NOVO_USADO = :NovoUsado " +
                    " where EMPRESA = " + pFiltro.Empresa +
                    "   and REVENDA = " + pFiltro.Revenda +
                    "   and CONTATO = " + pFiltro.Contato;

            // The new/used code is bound as a parameter, while the keys are concatenated into the
            // statement.
            Conexao.GetInstance().Execute(sSql, new { NovoUsado = sLcNovoUsado });

            //Atualizar interesse
            string dtaEntrega = "null";
            if (pFiltro.PrevisaoEntrega.HasValue)
                dtaEntrega = CNPUtils.DataPSql(pFiltro.PrevisaoEntrega.Value, Conexao.BancoDados());


            // The fields of the other interest class are blanked before the update, so the row
            // keeps only one description. Used clears family and colours and sets the model to
            // "-1". Novo and Comum clear the brand, model, version and year codes. This mutates
            // the caller's pFiltro.
            if (pFiltro.Interesse == EnumCacContatoNewUsado.Usado)
            {
                pFiltro.Familia = null;
                pFiltro.Modelo = "-1";
                pFiltro.CorExterna = null;
                pFiltro.CorInterna = null;
            }
            else
            {
                pFiltro.CodigoMarca = null;
                pFiltro.CodigoModelo = null;
                pFiltro.VersaoModelo = null;
                pFiltro.AnoModelo = null;
            }
            string desCompletaFicha;
            sSql = " update CAC_INTERESSE set MODELO = :Modelo, COR = :CorExterna, COR_INTERNA = :CorInterna, FAMILIA = :Familia, " +
                   "                         CODIGO_MARCA = :CodigoMarca, CODIGO_MODELO = :CodigoModelo, ANO = :AnoModelo , VERSAO_MODELO = :VersaoModelo, " +
                   "                         DTA_FECHAMENTO = " + dtaEntrega +
                   "  where EMPRESA = " + pFiltro.Empresa +
                   "    and REVENDA = " + pFiltro.Revenda +
                   "    and CONTATO = " + pFiltro.Contato;
            // pFiltro itself is the parameter object. Its properties fill :Modelo, :CorExterna,
            // :CorInterna, :Familia and the code placeholders by name, so renaming those
            // properties breaks this update.
            Conexao.GetInstance().Execute(sSql, pFiltro);

            desCompletaFicha = "Ficha de Atendimento atualizada";

            CacProvidenciaModulo cacProvidenciaModulo = new CacProvidenciaModulo();
            // The channel is passed for both channel arguments. The returned providence number is
            // stored on the activity below, which lets the history query match activities to
            // providences.
            int CacProvidencia = cacProvidenciaModulo.IncluirProvidencia(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato,
                pFiltro.CodigoUsuario, -1, pFiltro.FormaContato, pFiltro.FormaContato, desCompletaFicha, null, -1, false,
                ATIVIDADE);

            //Acrescentar atividade na Ficha da nova cor
            CacAtividadeModel cacAtividade = new CacAtividadeModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contato = pFiltro.Contato,
                Ficha = pFiltro.Ficha,
                Atividade = ATIVIDADE,
                Status = "R",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = null,
                DtaContatoRealizado = null,
                Observacao = null,
                Integrado = "N",
                Providencia = CacProvidencia
            };
            cacAtividadeModulo.PostCacAtividade(cacAtividade, false, false);
        }

        #endregion


        #region "Retornar Pendências da Ficha de Atendimento"
        /// <summary>
        /// Lists the ficha's activities with status "P". Each row gives the raw scheduled-date
        /// text, the activity description looked up from its code, and the observation. Returns an
        /// empty list when nothing is pending.
        /// </summary>
        public List<FichaPendenciaModel> ObterPendencia(FiltroFichaAtendimentoModel pFiltro)
        {
            //Variáveis
            List<FichaPendenciaModel> fichaPendenciaModels = new List<FichaPendenciaModel>();
            CacAtividadeModel cacAtividadeModel = new CacAtividadeModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Ficha = pFiltro.Ficha,
                Status = "P"
            };

            CacAtividadeModulo cacAtividadeModulo = new CacAtividadeModulo();
            System.Data.DataTable dtAtividade = cacAtividadeModulo.GetCacAtividade(cacAtividadeModel);

            foreach (System.Data.DataRow row in dtAtividade.Rows)
            {
                FichaPendenciaModel fichaPendenciaModel = new FichaPendenciaModel {
                    DataAgendamento = row["DTA_CONTATO_AGENDADO"].ToString(),
                    Atividade = cacAtividadeModulo.RetornaDesAtividade(row["COD_ATIVIDADE"].ToString()),
                    Comentario = row["OBSERVACAO"].ToString()
                };
                fichaPendenciaModels.Add(fichaPendenciaModel);
            }
            return fichaPendenciaModels;
        }
        #endregion

        #region "Retornar uma ficha de atividades da Ficha de Atendimento"
        /// <summary>
        /// Builds one status per stage of the ficha. The query keeps, for each activity code, only
        /// its highest ID_ATIVIDADE and returns rows in ascending ID order, so later rows can
        /// overwrite earlier ones. Stages that share a field compare IDs, and the newest activity
        /// decides.
        /// </summary>
        public StatusFichaAtendimentoModel StatusFichaAtendimento(FiltroFichaAtendimentoModel pFiltro)
        {
            //Variáveis
            StatusFichaAtendimentoModel statusFichaAtendimento = new StatusFichaAtendimentoModel();
            
            //Buscando as atividades
            string sSql = "select CAT.ID_ATIVIDADE," +
                           "               CAT.COD_ATIVIDADE," +
                           "               coalesce(max(CAT.STATUS), null) STATUS" +
                           "          from CAC_ATIVIDADE CAT" +
                           "         where CAT.EMPRESA = " + pFiltro.Empresa +
                           "          and CAT.REVENDA = " + pFiltro.Revenda +
                           "          and CAT.FICHA = " + pFiltro.Ficha +
                           "          and CAT.ID_ATIVIDADE = (select max(CAT1.ID_ATIVIDADE) " +
                           "                                    from CAC_ATIVIDADE CAT1 " +
                           "                                   where CAT1.EMPRESA = CAT.EMPRESA " +
                           "                                     and CAT1.REVENDA = CAT.REVENDA " +
                           "                                     and CAT1.FICHA = CAT.FICHA " +
                           "                                     and CAT1.COD_ATIVIDADE = CAT.COD_ATIVIDADE)" +
                           "      group by CAT.ID_ATIVIDADE, CAT.COD_ATIVIDADE" +
                           "      order by CAT.ID_ATIVIDADE";
            System.Data.DataTable dataTable = Conexao.GetInstance().GetData(sSql, null).Tables[0];
            int IdTD = 0;
            int IdPF = 0;
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                switch (row["COD_ATIVIDADE"].ToString())
                {
                    case "QUA":
                        statusFichaAtendimento.StatusQualificacao = row["STATUS"].ToString();
                        break;
                    case "APR":
                        statusFichaAtendimento.StatusApresentacaoProduto = row["STATUS"].ToString();
                        break;
                    // TDR and RTD share IdTD, so the newer of the two sets the test-drive status.
                    // For example, TDR with id 10 and status P, then RTD with id 14 and status R,
                    // gives "R".
                    case "TDR":
                        if (row["ID_ATIVIDADE"].ToString().ToInt() > IdTD)
                        {
                            IdTD = row["ID_ATIVIDADE"].ToString().ToInt();
                            statusFichaAtendimento.StatusTestDrive = row["STATUS"].ToString();
                        } 
                        break;
                    case "RTD":
                        if (row["ID_ATIVIDADE"].ToString().ToInt() > IdTD)
                        {
                            IdTD = row["ID_ATIVIDADE"].ToString().ToInt();
                            statusFichaAtendimento.StatusTestDrive = row["STATUS"].ToString();
                        }
                        break;
                    case "NEG":
                        statusFichaAtendimento.StatusNegociacao = row["STATUS"].ToString();
                        break;
                    // PFO and PNF set a fixed "P" whatever their STATUS column holds, and only
                    // when their id is above the last pedido/fatura id seen. BFT sets "R" and CBF
                    // sets "P" without comparing. With ascending ids, the newest of the four
                    // decides: PFO id 5 then BFT id 9 gives "R", and a CBF with id 12 after them
                    // gives "P".
                    case "PFO":
                        if (row["ID_ATIVIDADE"].ToString().ToInt() > IdPF)
                        {
                            IdPF = row["ID_ATIVIDADE"].ToString().ToInt();
                            statusFichaAtendimento.StatusPedidoFatura = "P";
                        }

                        break;
                    case "PNF":
                        if (row["ID_ATIVIDADE"].ToString().ToInt() > IdPF)
                        {
                            IdPF = row["ID_ATIVIDADE"].ToString().ToInt();
                            statusFichaAtendimento.StatusPedidoFatura = "P";
                        }

                        break;
                    case "BFT":  
                            IdPF = row["ID_ATIVIDADE"].ToString().ToInt();
                            statusFichaAtendimento.StatusPedidoFatura = "R";
                        break;
                    case "CBF":  
                            IdPF = row["ID_ATIVIDADE"].ToString().ToInt();
                            statusFichaAtendimento.StatusPedidoFatura = "P";
                        break;
                    // An empty liberation status becomes null rather than an empty string.
                    case "LIB":
                        statusFichaAtendimento.StatusLiberacao = row["STATUS"].ToString();
                        if (statusFichaAtendimento.StatusLiberacao == "")
                        {
                            statusFichaAtendimento.StatusLiberacao = null;
                        }
                        break;
                    case "ENT":
                        statusFichaAtendimento.StatusEntrega = row["STATUS"].ToString();
                        break;
                    case "EMP":
                        statusFichaAtendimento.StatusEmplacamento = row["STATUS"].ToString();
                        break;
                    case "FWP":
                        statusFichaAtendimento.StatusFollowUp = row["STATUS"].ToString();
                        break;
                    // VDG only raises the manager-sale flag; its STATUS is not read.
                    case "VDG":
                        statusFichaAtendimento.VendaGerente = true;
                        break;
                    case "CVP":
                        statusFichaAtendimento.StatusColaboracaoVendasPosVendas = row["STATUS"].ToString();
                        break;
                }
            }

            //Buscando a temperatura da ficha
            sSql = $@"select CF.TEMPERATURA,
                                   CF.DTA_ABERTURA,
                                   CFC.DES_FORMA_CONTATO
                              from CAC_FICHA CF
                             inner join CAC_CONTATO CC on (CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)
                             inner join CAC_FORMA_CONTATO CFC on (CFC.EMPRESA = CC.EMPRESA and CFC.FORMA_CONTATO = CC.FORMA_CONTATO)
                             where CF.EMPRESA = {pFiltro.Empresa}
                               and CF.REVENDA = {pFiltro.Revenda}
                               and CF.FICHA = {pFiltro.Ficha}";

            System.Data.DataSet dataSet = Conexao.GetInstance().GetData(sSql, null);
            // When the ficha row is missing, temperature, opening date and channel keep their
            // defaults and the promotion below is skipped.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                statusFichaAtendimento.Temperatura = dataSet.Tables[0].Rows[0]["TEMPERATURA"].ToString();
                statusFichaAtendimento.DtaAbertura = dataSet.Tables[0].Rows[0]["DTA_ABERTURA"].ToString().ToDateTime();
                statusFichaAtendimento.FormaContatoAbertura = dataSet.Tables[0].Rows[0]["DES_FORMA_CONTATO"].ToString();
                // A pending pedido/fatura stage becomes "R" when the temperature matches F|E
                // case-insensitively anywhere in the text. For example, "f" or "E" turns "P" into
                // "R".
                if (!string.IsNullOrEmpty(statusFichaAtendimento.StatusPedidoFatura) &&  statusFichaAtendimento.StatusPedidoFatura == "P")
                {
                    if (statusFichaAtendimento.Temperatura.Match("F|E", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
                    {
                        statusFichaAtendimento.StatusPedidoFatura = "R";
                    }
                }
            }            
                

            // Runs after the temperature promotion, so a ficha whose only pedido/fatura signal is
            // VDG stays "P" whatever its temperature.
            if(statusFichaAtendimento.VendaGerente && string.IsNullOrEmpty(statusFichaAtendimento.StatusPedidoFatura))
            {
                statusFichaAtendimento.StatusPedidoFatura = "P";
            }
            // The returned-invoice check is reported as "S" or "N" instead of a boolean.
            statusFichaAtendimento.PossuiDevolucaoAtiva = new VeiPropostaModulo().PropostaComNfDevolucaoPelaFicha(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha) ? "S" : "N";
            return statusFichaAtendimento;
        }
        #endregion

        #region "Buscar Usuário com contato encaminhado atual e tipos de usuários para Transferência de atendimento da Ficha de Atendimento"
        /// <summary>
        /// Returns null when the contact has no forwarded user, because the inner join then yields
        /// no row. The seller list is fetched once for each returned row.
        /// </summary>
        public TransferenciaModel ObterTransferencia(int empresa, int revenda, int contato)
        {
            TransferenciaModel transferencia = null;
            FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();
            string sSql = " select GU.NOME " +
                          "   from CAC_CONTATO CC" +
                          "  inner join GER_USUARIO GU on (CC.USUARIO_ENCAMINHADO = GU.USUARIO)" +
                          "  where CC.EMPRESA = " + empresa +
                          "    and CC.REVENDA = " + revenda +
                          "    and CC.CONTATO = " + contato;
            foreach (System.Data.DataRow row in Conexao.GetInstance().GetData(sSql, null).Tables[0].Rows)
            {
                transferencia = new TransferenciaModel()
                {
                    ListVendedores = fatVendedorModulo.SelecionarVendedores(empresa, revenda, true),
                    NomeUsario = row["NOME"].ToString()
                };
            }
            return transferencia;
        }
        #endregion

        #region "Buscar histórico da Ficha de Atendimento"
        /// <summary>
        /// Lists the providences of contacts that have a realized ('R') activity in the ficha,
        /// ordered by date, with the activity code replaced by the CASE expression from
        /// RetornaSQLCaseAtividade. QUA providences need a QUA activity with the same providence
        /// number. Other codes need a positive contact and an activity with the same providence
        /// that is not a pending ACO. FSR providences are left out.
        /// </summary>
        public List<FichaHistoricoModel> ObterHistorico(FiltroFichaAtendimentoModel pFiltro)
        {
            //Variaveis
            List<FichaHistoricoModel> fichaHistorico = new List<FichaHistoricoModel>();

             string sSql = $@"select CP.DTA_PROVIDENCIA,
                                   {cacAtividadeModulo.RetornaSQLCaseAtividade("CP.COD_ATIVIDADE")} COD_ATIVIDADE,
                                   GU.LOGIN,
                                   CP.DES_PROVIDENCIA,
                                   CFC.DES_FORMA_CONTATO
                              from CAC_PROVIDENCIA CP
                             inner join CAC_FORMA_CONTATO CFC on(CP.EMPRESA = CFC.EMPRESA and
                                                                 CP.FORMA_CONTATO = CFC.FORMA_CONTATO)
                             inner join GER_USUARIO GU on(CP.USUARIO = GU.USUARIO)
                             where CP.EMPRESA = {pFiltro.Empresa} 
                               and CP.REVENDA = {pFiltro.Revenda}
                               and CP.COD_ATIVIDADE NOT IN('FSR')
                               and CP.CONTATO in (select CA.CONTATO
                                                    from CAC_ATIVIDADE CA
                                                   where CA.EMPRESA = CP.EMPRESA
                                                     and CA.REVENDA = CP.REVENDA
                                                     and CA.STATUS = 'R' 
                                                     and CA.FICHA = {pFiltro.Ficha})
                               and ((CP.COD_ATIVIDADE = 'QUA' and exists (select CA.CONTATO 
			    		  	                                                from CAC_ATIVIDADE CA 
				       	                                               where CA.EMPRESA = CP.EMPRESA 
				       	                                                 and CA.REVENDA = CP.REVENDA 
				       	                                                 and CA.CONTATO = CP.CONTATO
		       		                                                 and CA.COD_ATIVIDADE = 'QUA'
				       	                                                 and CA.PROVIDENCIA = CP.PROVIDENCIA
                                     		                                 )
                                    ) or (CP.CONTATO > 0 and CP.COD_ATIVIDADE <> 'QUA' and exists (select CA.CONTATO 
			    		  	                                                from CAC_ATIVIDADE CA 
				       	                                               where CA.EMPRESA = CP.EMPRESA 
				       	                                                 and CA.REVENDA = CP.REVENDA 
				       	                                                 and CA.CONTATO = CP.CONTATO
                                                    		                                    and (CA.COD_ATIVIDADE <> 'ACO' OR CA.STATUS <> 'P')
                                                     and CA.PROVIDENCIA = CP.PROVIDENCIA
                     		                                 ))
                                   )
                               and CP.COD_ATIVIDADE is not null
                             order by CP.DTA_PROVIDENCIA ";

            //Buscando as atividades
            System.Data.DataTable dataTable = Conexao.GetInstance().GetData(sSql, null).Tables[0];
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                string dataHora = "";
                // An empty date gives an empty DataHora instead of a parse attempt.
                if (row["DTA_PROVIDENCIA"].ToString() != "")
                {
                    dataHora = (row["DTA_PROVIDENCIA"].ToString()).ToDateTime().ToString("dd/MM/yyyy HH:mm:ss");
                }
                FichaHistoricoModel fichaHistoricoModel = new FichaHistoricoModel()
                {
                    DataHora = dataHora,
                    Atividade = row["COD_ATIVIDADE"].ToString(),
                    Usuario = row["LOGIN"].ToString(),
                    Comentario = row["DES_PROVIDENCIA"].ToString(),
                    FormaContato = row["DES_FORMA_CONTATO"].ToString()
                };
                fichaHistorico.Add(fichaHistoricoModel);
            }
            return fichaHistorico;
        }
        #endregion

        #region "Buscar cliente na tela de Ficha de Atendimento"
        /// <summary>
        /// Searches clients by name, CPF/CNPJ and phone, counts every match, then adds only the
        /// requested page after filling in its most recent seller and formatting. The string
        /// operator follows the database: "||" on Oracle and "+" elsewhere.
        /// </summary>
        public BuscarClientesResponseModel BuscarClientes(BuscaClientesRequestModel request)
        {
            BuscarClientesResponseModel clientes = new BuscarClientesResponseModel();
            string bdAtivo = Conexao.GetInstance().BancoDeDados;
            string addSql = bdAtivo == "ORACLE" ? "||" : "+";

            // Address, city and state come from the delivery columns when ENDERECO_COBRANCA is 1
            // and from the billing columns otherwise. Legal entities get 'I' as sex. A.CLIENTE =
            // A.CLIENTE is always true, so each filter below can start with "and".
            string sSql = $@"
                            select A.NOME NomeCliente, 
                                   A.CLIENTE CodigoCliente, 
                                   A.FISJUR, 
                                   case A.FISJUR 
                                      when 'J' then JUR.CGC 
                                        else cast(FIS.CPF as varchar(11)) 
                                   end CPFCNPJ, 
                                   case A.ENDERECO_COBRANCA 
                                     when 1 then 
                                       A.TIPOVIA_ENTREGA {addSql} ' ' {addSql} A.LOGRADOURO_ENTREGA 
                                     else 
                                       A.TIPOVIA_COBRANCA {addSql} ' ' {addSql} A.LOGRADOURO_COBRANCA 
                                   end Endereco, 
                                   case A.ENDERECO_COBRANCA 
                                     when 1 then 
                                       A.MUNICIPIO_ENTREGA 
                                     else 
                                       A.MUNICIPIO_COBRANCA 
                                   end Cidade, 
                                   case A.ENDERECO_COBRANCA 
                                     when 1 then 
                                       A.UF_ENTREGA 
                                     else 
                                       A.UF_COBRANCA 
                                   end Estado, 
                                   A.DDD_TELEFONE DDDTelefone, 
                                   A.TELEFONE Telefone, 
                                   A.DDD_CELULAR DDDCelular, 
                                   A.CELULAR Celular, 
                                   case A.FISJUR 
                                      when 'J' then 'I'
                                        else FIS.SEXO 
                                   end Sexo, 
                                   coalesce(A.E_MAIL_CASA, A.E_MAIL_TRABALHO) Email 
                              from FAT_CLIENTE A 
                              left join FAT_PESSOA_FISICA FIS on (A.CLIENTE = FIS.CLIENTE) 
                              left join FAT_PESSOA_JURIDICA JUR on (A.CLIENTE = JUR.CLIENTE) 
                              where A.CLIENTE = A.CLIENTE 
                            ";

            // Single quotes are doubled in every typed filter so that the value stays inside its
            // SQL literal. The name is compared in upper case as a substring.
            if (!string.IsNullOrEmpty(request.Cliente.NomeCliente))
            {
                sSql += "   and upper(A.NOME) like '%" + request.Cliente.NomeCliente.ToUpper().Replace("'", "''") + "%'";
            }

            if (!string.IsNullOrEmpty(request.Cliente.CPFCNPJ))
            {
                // The mask is removed before matching, so formatted and unformatted input find the
                // same rows; the null-conditional covers a null result from RemoveMascara.
                string cpfCnpj = request.Cliente.CPFCNPJ.RemoveMascara()?.Replace("'", "''");
                sSql += $@"
                                and ((cast(FIS.CPF as varchar(11)) like '%{cpfCnpj}%') 
                                    or (JUR.CGC like '%{cpfCnpj}%'))
                            ";
            }

            if (!string.IsNullOrEmpty(request.Cliente.Telefone))
            {
                string telefone = request.Cliente.Telefone.Replace("'", "''");
                sSql += $@"
                               and ((A.TELEFONE like '%{telefone}%')
                                 or (A.CELULAR like '%{telefone}%')
                                 or (A.FAX like '%{telefone}%')
                                 or (FIS.TELEFONE_COMERCIAL like '%{telefone}%')
                                 or (JUR.TELEFONE_LOCADOR like '%{telefone}%'))
                            ";

                // The area code is only applied together with a phone number; an area code alone
                // filters nothing.
                if (!string.IsNullOrEmpty(request.Cliente.DDDTelefone))
                {
                    string dddTelefone = request.Cliente.DDDTelefone.Replace("'", "''");
                    sSql += $@"
                                and ((A.DDD_TELEFONE like '%{dddTelefone}%')
                                  or (A.DDD_CELULAR like '%{dddTelefone}%')
                                  or (A.DDD_FAX like '%{dddTelefone}%')
                                  or (FIS.DDD_COMERCIAL like '%{dddTelefone}%')
                                  or (JUR.DDD_LOCADOR like '%{dddTelefone}%'))
                                ";
                }
            }

            sSql += " order by A.NOME ";

            var clientesEncontrados = Conexao.GetInstance().ObterLista<BuscaClientesModel>(sSql);

            // TotalRegistros counts every match before paging, so the caller gets the full total
            // along with one page.
            clientes.TotalRegistros = clientesEncontrados.Count();
                        
            // Inicio is a 1-based position and the window is [inicio, inicio + quantidade).
            // Unparseable values become 0. For example, inicio 11 and quantidade 10 return matches
            // 11 to 20 (list indexes 10 to 19). Inicio 0 and quantidade 10 return matches 1 to 9,
            // and quantidade 0 returns nothing.
            int.TryParse(request.IntervaloResultado.Inicio, out int inicio);
            int.TryParse(request.IntervaloResultado.Quantidade, out int quantidade);

            for (int i = 1; i <= clientesEncontrados.Count && i < inicio + quantidade; i++)
            {
                var cliente = clientesEncontrados[i - 1];
                if (i >= inicio && i < inicio + quantidade)
                {

                    // The most recent salesperson for the client is fetched with dialect-specific
                    // SQL. On Oracle, the sorted rows are wrapped so ROWNUM = 1 keeps the newest
                    // one, as TOP 1 does in the other branch.
                    if (bdAtivo == "ORACLE")
                    {
                        sSql =
                        $@"
                                    SELECT Descricao FROM (
                                    SELECT GU.NOME Descricao 
                                      FROM GER_USUARIO GU, 
                                           CAC_CONTATO CC 
                                     WHERE CC.EMPRESA = {request.Empresa}
                                       AND CC.REVENDA = {request.Revenda}
                                       AND CC.CLIENTE = {cliente.CodigoCliente}
                                       AND CC.ORIGEM = 'V' 
                                       AND CC.USUARIO_ENCAMINHADO = GU.USUARIO 
                                     ORDER BY CC.DTA_CONTATO DESC 
                                    )
                                     WHERE ROWNUM = 1 
                                ";
                    }
                    else
                    {
                        sSql =
                        $@"
                                    SELECT TOP 1 GU.NOME Descricao 
                                      FROM GER_USUARIO GU, 
                                           CAC_CONTATO CC 
                                     WHERE CC.EMPRESA = {request.Empresa}
                                       AND CC.REVENDA = {request.Revenda}
                                       AND CC.CLIENTE = {cliente.CodigoCliente}
                                       AND CC.ORIGEM = 'V'
                                       AND CC.USUARIO_ENCAMINHADO = GU.USUARIO 
                                     ORDER BY CC.DTA_CONTATO DESC 
                                    ";
                    }

                    // One seller query runs for each client on the page, not for every match.
                    // Consultor is empty when the client has no contact with origin 'V'.
                    TipoGenericoModel usuario = Conexao.GetInstance().Obter<TipoGenericoModel>(sSql);

                    cliente.Consultor = usuario != null ? usuario.Descricao : "";

                    // Phones are built from area code plus number before formatting. Nullable text
                    // fields become empty strings, and commercial phone, extension and
                    // ClienteMarca are set to empty, so these response fields are never null.
                    cliente.CPFCNPJ = cliente.CPFCNPJ.FormataCgcCpf();
                    cliente.Celular = (cliente.DDDCelular + cliente.Celular).FormataTelefone(false);
                    cliente.Telefone = (cliente.DDDTelefone + cliente.Telefone).FormataTelefone(false);
                    cliente.Email = cliente.Email ?? "";
                    cliente.Sexo = cliente.Sexo ?? "";
                    cliente.Endereco = cliente.Endereco ?? "";
                    cliente.Cidade = cliente.Cidade ?? "";
                    cliente.Estado = cliente.Estado ?? "";
                    cliente.TelefoneComercial = "";
                    cliente.Ramal = "";
                    cliente.ClienteMarca = "";

                    clientes.Clientes.Add(cliente);
                }
            }

            return clientes;
        }
        #endregion
    }
}
