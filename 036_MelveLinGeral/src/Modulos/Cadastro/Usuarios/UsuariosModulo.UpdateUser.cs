/*
 * Updates one row of ger_usuario from a dictionary of incoming field values keyed by name. A fixed
 * CampoFormato table pairs each accepted key with a type tag and, for many keys, a second name.
 * TrataObjetoDinamico turns the dictionary and that table into the text placed after "set". When a
 * non-empty "senha" arrives, the method first adds a password entry to the table, stamps a change
 * date, decodes the value and enforces a length limit. The finished statement then goes to the
 * shared Conexao instance, and negative user ids are rejected before any of this work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral.Modulos.Cadastro.Usuarios
{
    public partial class UsuariosModulo : MelveLin.Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// exObject is changed in place when a password is sent, so callers see the decoded "senha"
        /// and the added date key after the call, even if it throws; usuario must be zero or
        /// greater.
        /// </summary>
        public void UpdateUserGeneral(IDictionary<string, object> exObject, int usuario)
        {
            //FUNCOES GRAIS
            FuncoesGerais funcoesGeneral = new FuncoesGerais();
            // This array is the only field description handed to TrataObjetoDinamico, so a new
            // updatable field needs an entry here. Type tags in use are string, int, double, char
            // and datetime. Entries given two arguments carry no second name, while the others
            // pair the incoming key with an upper-case name such as LIMITE_CREDITO.
            MelveLin.Geral.CampoFormato[] campoFormato = new MelveLin.Geral.CampoFormato[] {
            new CampoFormato("nome", "string"),
            new CampoFormato("ip", "int"),
            new CampoFormato("login", "string"),
            new CampoFormato("email", "string"),
            new CampoFormato("ddd", "int"),
            new CampoFormato("telefone", "int"),
            new CampoFormato("gerente", "int"),
            new CampoFormato("grupo", "int"),
            new CampoFormato("ativo", "string"),
            new CampoFormato("limiteCredito", "double", "LIMITE_CREDITO"),
            new CampoFormato("ramalTelefonico", "string", "RAMAL_TELEFONICO"),
            new CampoFormato("tempoMaximo", "int", "TEMPO_MAXIMO"),
            new CampoFormato("status", "string", "status"),
            new CampoFormato("codigoFuncional", "int", "CODIGO_FUNCIONAL"),
            new CampoFormato("intervaloMensagem", "int", "INTERVALO_MSG"),
            new CampoFormato("precoDefault", "string", "QUAL_VLR_DEFAULT"),
            new CampoFormato("percentualDescontoPermitido", "double", "PCTDESC_PERMITIDO"),
            new CampoFormato("percentualDescontoPermitidoMO", "double", "PCTDESC_PERMITIDO_MO"),
            new CampoFormato("politicaVendaPeca", "string", "POLITICA_VENDAPC"),
            new CampoFormato("habilitarControleVeiculo", "string", "HABILITAR_CONTROLE_VEICULO"),
            new CampoFormato("habilitarControleAgenda", "string", "HABILITAR_GERACAO_AGENDA"),
            new CampoFormato("habilitarControleFinanceiro", "string", "MOSTRAR_SEGURO_FINANC"),
            new CampoFormato("habilitarControleUsuario", "string", "HABILITAR_SELECAO_USUARIO"),
            new CampoFormato("mostrarTelefone", "string", "MOSTRAR_TELEFONE"),
            new CampoFormato("mostrarCampanha", "string", "MOSTRAR_CAMPANHA"),
            new CampoFormato("tipoBarraOpcao", "int", "TIPO_BARRA_OPCAO"),
            new CampoFormato("tipoTelaManutencao", "string", "TIPO_TELA_MANUTENCAO"),
            new CampoFormato("habilitarContatoCliente", "string", "HABILITAR_CONTATO_CLIENTE"),
            new CampoFormato("habilitarMelhorTelefone", "string", "HABILITAR_MELHOR_TELEFONE"),
            new CampoFormato("habilitarInfoProvidencia", "string", "HABILITAR_INFO_PROVIDENCIA"),
            new CampoFormato("habilitarInfoInteresse", "string", "HABILITAR_INFO_INTERESSE"),
            new CampoFormato("habilitarInfoVeiculo", "string", "HABILITAR_INFO_VEICULO"),
            new CampoFormato("habilitarVeiculoApresentado", "string", "HABILITAR_VEI_APRESENTADO"),
            new CampoFormato("habilitarDepartamento", "string", "HABILITAR_DEPARTAMENTO"),
            new CampoFormato("habilitarVeiculoInteresse", "string", "HABILITAR_VEI_INTERESSE"),
            new CampoFormato("habilitarInfoAdicional", "string", "HABILITAR_INFO_ADICIONAL"),
            new CampoFormato("habilitarReclamacao", "string", "HABILITAR_RECLAMACAO"),
            new CampoFormato("habilitarInteresse", "string", "HABILITAR_INTERESSE"),
            new CampoFormato("habilitarValorNegociacao", "string", "HABILITAR_VLR_NEGOCIACAO"),
            new CampoFormato("habilitarTipoAtendimento", "string", "HABILITAR_TIPO_ATENDIMENTO"),
            new CampoFormato("registrarResultadoVenda", "string", "REGISTRAR_RESULTADO_VENDA"),
            new CampoFormato("registrarEntregaTecnica", "string", "REGISTRAR_ENTREGA_TECNICA"),
            new CampoFormato("registrarVendaPerdida", "string", "REGISTRAR_VENDA_PERDIDA"),
            new CampoFormato("habilitarPJProspect", "string", "HABILITAR_PJ_PROSPECT"),
            new CampoFormato("habilitarManutencaoContato", "int", "TIPO_MANUTENCAO_CONTATO"),
            new CampoFormato("registrarConcorrente", "string", "REGISTRAR_CONCORRENTE"),
            new CampoFormato("mostrarInfoVeiculo", "char", "MOSTRAR_INFO_VEICULO"),
            new CampoFormato("mostrarMensagemChave", "char", "MOSTRAR_MSG_CHAVE"),
            new CampoFormato("habilitarAgendaTipoFrota", "char", "HABILITAR_AGENDA_TIPO_FROTA"),
            new CampoFormato("quantidadeTipoVisitas", "int", "QTD_VISITAS_DIA"),
            new CampoFormato("cliente", "int"),
            new CampoFormato("valorDespesaPermitido", "double", "VAL_DESPESA_PERMITIDO"),
            new CampoFormato("aprovarDespesaOutraRevenda", "char", "APROVAR_DESPESA_OUTRA_REVENDA"),
            new CampoFormato("mostrarInfoVeiculoPlaca", "char", "MOSTRAR_INFO_VEICULO_PLAC"),
            new CampoFormato("abrirRegistroVisita", "char", "ABRIR_REGISTRO_VISITA"),
            new CampoFormato("cpf", "int"),
            new CampoFormato("cargo", "int"),
            new CampoFormato("enviadoH3S", "char", "ENVIADO_H3S"),
            new CampoFormato("nivel", "int"),
            new CampoFormato("habilitarInformacaoConcorrente", "char", "HABILITAR_INFO_CONCORRENTE"),
            new CampoFormato("tipoContatoPadrao", "char", "TIPO_CONTATO_PADRAO"),
            new CampoFormato("habilitarContatoPadrao", "char", "HABILITAR_CONTATO_PADRAO"),
            new CampoFormato("NFEServicoSenhaAcesso", "string", "NFE_SERVICO_SENHA_ACESSO"),
            new CampoFormato("usuarioRede", "string", "USUARIO_REDE"),
            new CampoFormato("registrarNegociacao", "char", "REGISTRAR_NEGOCIACAO"),
            new CampoFormato("tipoConsultaFI", "char", "TIPO_CONSULTA_FI"),
            new CampoFormato("registrarContatoPalm", "char", "REGISTRAR_CONTATO_PALM"),
            new CampoFormato("registrarCampoObrigatorio", "char", "REGISTRAR_CAMPO_OBRIGATORIO"),
            new CampoFormato("enviaCorreioMKT", "char", "ENVIA_CORREIO_MKT_PERSEGUICAO"),
            new CampoFormato("timesVenda", "string", "TIMES_VENDAS"),
            new CampoFormato("recebeAcaoCorretiva", "char", "RECEBE_ACAO_CORRETIVA"),
            new CampoFormato("dataAdmissao", "datetime", "DTA_ADMISSAO"),
            new CampoFormato("valorMaximoAprovacaoOSPermitido", "int", "VAL_MAX_APROVACAO_OS_PERMITIDO"),
            new CampoFormato("utilizarSessaoUnica", "char", "UTILIZAR_SESSAO_UNICA"),
            new CampoFormato("marcaAtendimentoExterno", "char", "MARCA_ATEND_EXTERNO"),
            new CampoFormato("percentualDescontoPermitidoFranquia", "double", "PCTDESC_PERMITIDO_FRANQUIA"),
            new CampoFormato("dataInativacao", "datetime", "DTA_INATIVACAO"),
            new CampoFormato("tipoTelaSolicitacao", "char", "TIPO_TELA_SOLICITACAO"),
            new CampoFormato("tipoTelaAutorizacao", "char", "TIPO_TELA_AUTORIZACAO"),
            new CampoFormato("bloqueado", "string"),
            new CampoFormato("ipBloqueado", "string", "IP_BLOQUEIO"),
            new CampoFormato("portaListener", "string", "PORTA_LISTENER"),
            new CampoFormato("origemLiberada", "string", "ORIGEM_LIBERADA")
            };

            //GERAÇÃO DA STRING QUE SERÁ ADICIONADA A QUERY
            if (usuario >= 0)
            {
                // The test uses the value's text form, so a missing key, a null value and an empty
                // string all skip the password branch and leave the password out of the update.
                if (exObject.TryGetValue("senha", out object value) && !string.IsNullOrEmpty(value?.ToString()))
                {
                    // Append yields a new sequence, so the result is copied back into
                    // campoFormato; the "senha" entry exists only on this path, tagged "decript".
                    campoFormato = campoFormato.Append(new CampoFormato("senha", "decript")).ToArray();
                    // Add on an IDictionary throws if the caller already supplied
                    // DTA_ULT_TROCA_SENHA, and DateTime.Now records local time.
                    exObject.Add("DTA_ULT_TROCA_SENHA", DateTime.Now);
                    // The cast needs the stored value to be an actual string, while the check
                    // above only looked at its ToString text. The 15-character limit below is
                    // measured on the decoded text, not on the value as received.
                    string newSenha = ((string)exObject["senha"]).Base64Decode();
                    // The decoded text replaces the received value, so TrataObjetoDinamico sees
                    // the decoded password under the "senha" key.
                    exObject["senha"] = newSenha;
                    // Example: a decoded password of 16 characters fails here, while one of 15
                    // passes.
                    if (newSenha.Length > 15)
                    {
                        // By this point the dictionary already holds the decoded password and the
                        // date key, so a caller reusing it after this error sees those changes.
                        throw new BeltaroException("O campo Senha não pode exceder 15 caracteres.", "", null, 412);
                    }
                }

                // The statement is built in three pieces: this prefix, the field text, and the
                // where clause.
                string query = "update ger_usuario set ";
                // The "senha" entry, when added, is part of the table passed here, so the password
                // column is written only when a new password was sent.
                query += funcoesGeneral.TrataObjetoDinamico(exObject, campoFormato);
                // The filter comes from the integer id, so usuario 42 produces "where usuario =42"
                // at the end of the statement.
                query += " where usuario =" + usuario.ToString() + "";

                // The finished statement is executed through the instance returned by
                // Conexao.GetInstance.
                Conexao.GetInstance().ManipulasiData(query);
            }
            else
            {
                // Reached for any negative id, such as -1, before the dictionary is read or
                // changed; status 412 matches the password-length error.
                throw new BeltaroException("Usuario não declarado", "", null, 412);
            }
        }
    }
}
