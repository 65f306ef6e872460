/*
 * Loads one user record together with the name of that user's default dealership and returns it as
 * a model object. The default company and dealership pair is resolved first through
 * GerUsuarioRevendaModulo, and its corporate name is then fetched through GerRevendaModulo. Only
 * after that does a single SELECT on ger_usuario run through the shared Conexao instance, so the
 * name lookup happens even when the user row turns out to be missing. Each column is converted in
 * one of five ways: strict Parse, TryParse into a nullable, upper-cased char.TryParse,
 * GeralUtils.StringNull with or without flags, or zero-padding for CPF.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using System;

namespace MelveLin.Geral.Modulos.Cadastro.Usuarios
{
    public partial class UsuariosModulo : BaseModulo
    {
        /// <summary>
        /// Reads one account from ger_usuario by its numeric id and maps every column of the first
        /// returned row onto a new usuarioGeralModels. It throws BeltaroException with code 412
        /// when the query yields no data set, no table or no row. Columns read with Parse make it
        /// throw on empty or non-numeric text; columns read with TryParse become null instead.
        /// </summary>
        public usuarioGeralModels GetUser(int idUser)
        {
            // Both helper modules are created fresh on each call and are used only for the
            // dealership name lookup that runs before the user query.
            GerUsuarioRevendaModulo usuarioRed = new();
            GerRevendaModulo revendaModulo = new();
            usuarioGeralModels result = new();
            // Keeps its initial value when no default dealership is found, and in that case that
            // value is what ends up in razaoSocial.
            string revendaPadrao = "";

            // A null result means the user has no default company and dealership pair, so the
            // corporate name lookup is skipped and revendaPadrao is left unchanged.
            GerRevendaBaseModel revendaUsuario = usuarioRed.GetEmpresaRevendaUsuarioPadrao(idUser);
            if (revendaUsuario != null)
            {
                // Empresa and Revenda from the default link together identify the dealership whose
                // corporate name is copied into the result.
                revendaPadrao = revendaModulo.RetornaRazaoSocial(revendaUsuario.Empresa, revendaUsuario.Revenda);
            }
            // The id is appended as its decimal text, so 42 produces "WHERE USUARIO =42". Every
            // column read further down by name must stay in this list, because the DataRow indexer
            // throws ArgumentException for a column that is not in the table.
            string sql = @"SELECT 
                                USUARIO, LOGIN, SENHA, NOME, GERENTE, GRUPO, INTERVALO_MSG, STATUS, PCTDESC_PERMITIDO,
                                EMAIL, IP, PCTDESC_PERMITIDO_MO, ATIVO, DTA_ULT_TROCA_SENHA, 
                                TEMPO_MAXIMO, LIMITE_CREDITO, RAMAL_TELEFONICO, CODIGO_FUNCIONAL, QUAL_VLR_DEFAULT, POLITICA_VENDAPC,
                                HABILITAR_CONTROLE_VEICULO, HABILITAR_GERACAO_AGENDA, MOSTRAR_SEGURO_FINANC, HABILITAR_SELECAO_USUARIO,
                                MOSTRAR_TELEFONE, MOSTRAR_CAMPANHA, TIPO_BARRA_OPCAO, TIPO_TELA_MANUTENCAO, HABILITAR_CONTATO_CLIENTE,
                                HABILITAR_MELHOR_TELEFONE, HABILITAR_INFO_PROVIDENCIA, HABILITAR_INFO_INTERESSE, HABILITAR_INFO_VEICULO,
                                HABILITAR_VEI_APRESENTADO, HABILITAR_DEPARTAMENTO, HABILITAR_VEI_INTERESSE, HABILITAR_INFO_ADICIONAL,
                                HABILITAR_RECLAMACAO, HABILITAR_INTERESSE, HABILITAR_VLR_NEGOCIACAO, HABILITAR_TIPO_ATENDIMENTO, 
                                REGISTRAR_RESULTADO_VENDA, REGISTRAR_ENTREGA_TECNICA, REGISTRAR_VENDA_PERDIDA, HABILITAR_PJ_PROSPECT, 
                                TIPO_MANUTENCAO_CONTATO, REGISTRAR_CONCORRENTE, MOSTRAR_INFO_VEICULO, MOSTRAR_MSG_CHAVE, HABILITAR_AGENDA_TIPO_FROTA,
                                QTD_VISITAS_DIA, CLIENTE,  VAL_DESPESA_PERMITIDO, APROVAR_DESPESA_OUTRA_REVENDA, ABRIR_REGISTRO_VISITA, 
                                MOSTRAR_INFO_VEICULO_PLAC, CPF, CARGO, ENVIADO_H3S, NIVEL, HABILITAR_INFO_CONCORRENTE, 
                                TIPO_CONTATO_PADRAO, HABILITAR_CONTATO_PADRAO, NFE_SERVICO_SENHA_ACESSO, USUARIO_REDE, REGISTRAR_NEGOCIACAO,
                                TIPO_CONSULTA_FI, REGISTRAR_CONTATO_PALM, REGISTRAR_CAMPO_OBRIGATORIO, ENVIA_CORREIO_MKT_PERSEGUICAO, 
                                TIMES_VENDAS, RECEBE_ACAO_CORRETIVA, DTA_ADMISSAO, VAL_MAX_APROVACAO_OS_PERMITIDO, UTILIZAR_SESSAO_UNICA,
                                MARCA_ATEND_EXTERNO, PCTDESC_PERMITIDO_FRANQUIA, DTA_INATIVACAO, TIPO_TELA_SOLICITACAO, TIPO_TELA_AUTORIZACAO,
                                BLOQUEADO, IP_BLOQUEIO, DDD, TELEFONE, PORTA_LISTENER, ORIGEM_LIBERADA 
                           FROM ger_usuario WHERE USUARIO =" + idUser.ToString();

            // The query goes through the single shared Conexao instance rather than through a
            // connection owned by this module.
            var dataSet = Conexao.GetInstance().GetData(sql);

            // The checks run left to right and stop early, so Tables is never touched on a null
            // data set and Rows is never read when there is no table.
            if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
            {
                throw new BeltaroException("Falha ao obter usuário", "", null, 412, "", null);
            }

            // The name comes from the lookup done before the query. It is not read from
            // ger_usuario.
            result.razaoSocial = revendaPadrao;
            // Only the first row is read, and any further rows are ignored. A DBNull cell turns
            // into empty text, which makes int.Parse throw FormatException instead of returning a
            // value.
            result.usuario = int.Parse(dataSet.Tables[0].Rows[0]["USUARIO"].ToString());
            // This is a fixed value set on every call. It does not come from any column.
            result.criarPermissoesGrupo = "S";
            // A DBNull name becomes an empty string. ToUpper follows the current culture's casing
            // rules.
            result.nome = dataSet.Tables[0].Rows[0]["NOME"].ToString().ToUpper();
            result.login = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["LOGIN"]);
            // Shows the nullable pattern used throughout: "12" gives 12, while an empty cell
            // (DBNull) or "12.5" fails int.TryParse and gives null, so no exception is raised.
            result.gerente = int.TryParse(dataSet.Tables[0].Rows[0]["GERENTE"].ToString(), out int value_gerente) ? value_gerente : null;
            result.grupo = int.TryParse(dataSet.Tables[0].Rows[0]["GRUPO"].ToString(), out int value_grupo) ? value_grupo : null;
            // Like USUARIO, this is a strict parse, so a NULL or non-integer INTERVALO_MSG makes
            // the whole call fail.
            result.intervaloMensagem = int.Parse(dataSet.Tables[0].Rows[0]["INTERVALO_MSG"].ToString());
            // Both ToString on the cell and double.Parse use the current culture, so the decimal
            // separator has to match the one that culture expects. An empty cell throws.
            result.percentualDescontoPermitido = double.Parse(dataSet.Tables[0].Rows[0]["PCTDESC_PERMITIDO"].ToString());
            result.status = dataSet.Tables[0].Rows[0]["STATUS"].ToString().ToUpper();
            result.email = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["EMAIL"]);
            // The IP is kept as a long. Any text that is not a whole number, such as dotted
            // notation, becomes null.
            result.ip = long.TryParse(dataSet.Tables[0].Rows[0]["IP"].ToString(), out long _value_ip) ? _value_ip : null;
            result.percentualDescontoPermitidoMO = double.TryParse(dataSet.Tables[0].Rows[0]["PCTDESC_PERMITIDO_MO"].ToString(), out double _value_desc_mo) ? _value_desc_mo : null;
            // Here the second positional argument is true, unlike the named addQuotes argument
            // used for the flag columns below.
            result.ativo = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["ATIVO"], true);
            result.tempoMaximo = int.TryParse(dataSet.Tables[0].Rows[0]["TEMPO_MAXIMO"].ToString(), out int _value_tempoMaximo) ? _value_tempoMaximo : null;
            result.limiteCredito = double.TryParse(dataSet.Tables[0].Rows[0]["LIMITE_CREDITO"].ToString(), out double _value_limiteCredito) ? _value_limiteCredito : null;
            result.codigoFuncional = long.TryParse(dataSet.Tables[0].Rows[0]["CODIGO_FUNCIONAL"].ToString(), out long _value_codFuncional) ? _value_codFuncional : null;
            // This is the first of many text flag columns copied through StringNull with addQuotes
            // set to true.
            result.precoDefault = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["QUAL_VLR_DEFAULT"], addQuotes: true);
            result.ramalTelefonico = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["RAMAL_TELEFONICO"]);
            result.politicaVendaPeca = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["POLITICA_VENDAPC"], addQuotes: true);
            result.habilitarControleVeiculo = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_CONTROLE_VEICULO"], addQuotes: true);
            result.habilitarControleAgenda = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_GERACAO_AGENDA"], addQuotes: true);
            result.habilitarControleFinanceiro = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["MOSTRAR_SEGURO_FINANC"], addQuotes: true);
            result.habilitarControleUsuario = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_SELECAO_USUARIO"], addQuotes: true);
            result.mostrarTelefone = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["MOSTRAR_TELEFONE"], addQuotes: true);
            result.mostrarCampanha = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["MOSTRAR_CAMPANHA"], addQuotes: true);
            // Read as an int, not as text, so the value is kept only when it is numeric.
            result.tipoBarraOpcao = int.TryParse(dataSet.Tables[0].Rows[0]["TIPO_BARRA_OPCAO"].ToString(), out int _value_tipoBarra) ? _value_tipoBarra : null;
            result.tipoTelaManutencao = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["TIPO_TELA_MANUTENCAO"], addQuotes: true);
            result.habilitarContatoCliente = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_CONTATO_CLIENTE"], addQuotes: true);
            result.habilitarMelhorTelefone = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_MELHOR_TELEFONE"], addQuotes: true);
            result.habilitarInfoProvidencia = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_INFO_PROVIDENCIA"], addQuotes: true);
            result.habilitarInfoInteresse = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_INFO_INTERESSE"], addQuotes: true);
            result.habilitarInfoVeiculo = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_INFO_VEICULO"], addQuotes: true);
            result.habilitarVeiculoApresentado = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_VEI_APRESENTADO"], addQuotes: true);
            result.habilitarDepartamento = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_DEPARTAMENTO"], addQuotes: true);
            result.habilitarVeiculoInteresse = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_VEI_INTERESSE"], addQuotes: true);
            result.habilitarInfoAdicional = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_INFO_ADICIONAL"], addQuotes: true);
            result.habilitarReclamacao = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_RECLAMACAO"], addQuotes: true);
            result.habilitarInteresse = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_INTERESSE"], addQuotes: true);
            result.habilitarValorNegociacao = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_VLR_NEGOCIACAO"], addQuotes: true);
            result.habilitarTipoAtendimento = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_TIPO_ATENDIMENTO"], addQuotes: true);
            result.registrarResultadoVenda = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["REGISTRAR_RESULTADO_VENDA"], addQuotes: true);
            result.registrarEntregaTecnica = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["REGISTRAR_ENTREGA_TECNICA"], addQuotes: true);
            result.registrarVendaPerdida = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["REGISTRAR_VENDA_PERDIDA"], addQuotes: true);
            result.habilitarPJProspect = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["HABILITAR_PJ_PROSPECT"], addQuotes: true);
            // The value comes from TIPO_MANUTENCAO_CONTATO and is parsed as an int, with null for
            // anything that is not numeric.
            result.habilitarManutencaoContato = int.TryParse(dataSet.Tables[0].Rows[0]["TIPO_MANUTENCAO_CONTATO"].ToString(), out int _value_habilitaManutencao) ? _value_habilitaManutencao : null;
            result.registrarConcorrente = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["REGISTRAR_CONCORRENTE"], addQuotes: true);
            // char.TryParse succeeds only when the text is exactly one character long. For example
            // "s" becomes 'S' after ToUpper, while "" or "SN" gives null. The same rule applies to
            // every char column below.
            result.mostrarInfoVeiculo = char.TryParse(dataSet.Tables[0].Rows[0]["MOSTRAR_INFO_VEICULO"].ToString().ToUpper(), out char _value_MOSTRAR_INFO_VEICULO) ? _value_MOSTRAR_INFO_VEICULO : null;
            result.mostrarMensagemChave = char.TryParse(dataSet.Tables[0].Rows[0]["MOSTRAR_MSG_CHAVE"].ToString().ToUpper(), out char mostrarMessagemChave) ? mostrarMessagemChave : null;
            result.habilitarAgendaTipoFrota = char.TryParse(dataSet.Tables[0].Rows[0]["HABILITAR_AGENDA_TIPO_FROTA"].ToString().ToUpper(), out char habilitarAgendaTipoFrota) ? habilitarAgendaTipoFrota : null;
            // QTD_VISITAS_DIA is parsed as an int. NULL or non-integer text leaves the property
            // null.
            result.quantidadeTipoVisitas = int.TryParse(dataSet.Tables[0].Rows[0]["QTD_VISITAS_DIA"].ToString(), out int qtd_visitas) ? qtd_visitas : null;
            result.valorDespesaPermitido = double.TryParse(dataSet.Tables[0].Rows[0]["VAL_DESPESA_PERMITIDO"].ToString(), out double val_despesa) ? val_despesa : null;
            result.aprovarDespesaOutraRevenda = char.TryParse(dataSet.Tables[0].Rows[0]["APROVAR_DESPESA_OUTRA_REVENDA"].ToString().ToUpper(), out char aprovar_despesa_outra_revenda) ? aprovar_despesa_outra_revenda : null;
            result.valorDespesaPermitido = double.TryParse(dataSet.Tables[0].Rows[0]["VAL_DESPESA_PERMITIDO"].ToString(), out double valorDespesaPermitido) ? valorDespesaPermitido : null;
            // CLIENTE is parsed as an int. A NULL cell gives null.
            result.cliente = int.TryParse(dataSet.Tables[0].Rows[0]["CLIENTE"].ToString(), out int qtd_cliente) ? qtd_cliente : null;
            result.mostrarInfoVeiculoPlaca = char.TryParse(dataSet.Tables[0].Rows[0]["MOSTRAR_INFO_VEICULO_PLAC"].ToString().ToUpper(), out char mostrar_info_veiculo_placa) ? mostrar_info_veiculo_placa : null;
            result.abrirRegistroVisita = char.TryParse(dataSet.Tables[0].Rows[0]["ABRIR_REGISTRO_VISITA"].ToString().ToUpper(), out char abrirRegistroVisita) ? abrirRegistroVisita : null;
            // A CPF stored with its leading zeros lost is restored to 11 digits, so "1234567"
            // becomes "00001234567". Text that is already 11 or more characters long is left as
            // is, and an empty or NULL cell gives null.
            result.cpf = !string.IsNullOrEmpty(dataSet.Tables[0].Rows[0]["CPF"].ToString()) ? dataSet.Tables[0].Rows[0]["CPF"].ToString().PadLeft(11, '0') : null;
            result.cargo = int.TryParse(dataSet.Tables[0].Rows[0]["CARGO"].ToString(), out int _value_cargo) ? _value_cargo : null;
            result.enviadoH3S = char.TryParse(dataSet.Tables[0].Rows[0]["ENVIADO_H3S"].ToString().ToUpper(), out char _value_H3S) ? _value_H3S : null;
            result.nivel = int.TryParse(dataSet.Tables[0].Rows[0]["NIVEL"].ToString(), out int _value_nivel) ? _value_nivel : null;
            result.habilitarInformacaoConcorrente = char.TryParse(dataSet.Tables[0].Rows[0]["HABILITAR_INFO_CONCORRENTE"].ToString().ToUpper(), out char _value_habilitaBarraConcorrente) ? _value_habilitaBarraConcorrente : null;
            result.tipoContatoPadrao = char.TryParse(dataSet.Tables[0].Rows[0]["TIPO_CONTATO_PADRAO"].ToString().ToUpper(), out char _value_tipoContatoPadrao) ? _value_tipoContatoPadrao : null;
            result.habilitarContatoPadrao = char.TryParse(dataSet.Tables[0].Rows[0]["HABILITAR_CONTATO_PADRAO"].ToString().ToUpper(), out char _value_habilitaContatoPadrao) ? _value_habilitaContatoPadrao : null;
            // Passes true as the second argument, the same way the ATIVO column is read above.
            result.NFEServicoSenhaAcesso = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["NFE_SERVICO_SENHA_ACESSO"], true);
            result.usuarioRede = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["USUARIO_REDE"]);
            result.registrarNegociacao = char.TryParse(dataSet.Tables[0].Rows[0]["REGISTRAR_NEGOCIACAO"].ToString().ToUpper(), out char _value_registrarNegociacao) ? _value_registrarNegociacao : null;
            result.tipoConsultaFI = char.TryParse(dataSet.Tables[0].Rows[0]["TIPO_CONSULTA_FI"].ToString().ToUpper(), out char _value_tipoConsultaFI) ? _value_tipoConsultaFI : null;
            result.registrarContatoPalm = char.TryParse(dataSet.Tables[0].Rows[0]["REGISTRAR_CONTATO_PALM"].ToString().ToUpper(), out char _value_registrarContatoPalm) ? _value_registrarContatoPalm : null;
            result.registrarCampoObrigatorio = char.TryParse(dataSet.Tables[0].Rows[0]["REGISTRAR_CAMPO_OBRIGATORIO"].ToString().ToUpper(), out char _value_registrarCampoObrigatorio) ? _value_registrarCampoObrigatorio : null;
            result.enviaCorreioMKT = char.TryParse(dataSet.Tables[0].Rows[0]["ENVIA_CORREIO_MKT_PERSEGUICAO"].ToString().ToUpper(), out char _value_enviaCorreioMKT) ? _value_enviaCorreioMKT : null;
            // TIMES_VENDAS is copied as text through StringNull with no flags, not split or
            // parsed.
            result.timesVenda = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["TIMES_VENDAS"]);
            result.recebeAcaoCorretiva = char.TryParse(dataSet.Tables[0].Rows[0]["RECEBE_ACAO_CORRETIVA"].ToString().ToUpper(), out char _value_recebeAcaoCorretiva) ? _value_recebeAcaoCorretiva : null;
            // DateTime.TryParse reads the text produced by the cell's ToString in the current
            // culture. A NULL date gives empty text and therefore null.
            result.dataAdmissao = DateTime.TryParse(dataSet.Tables[0].Rows[0]["DTA_ADMISSAO"].ToString(), out DateTime _value_dataAdmissao) ? _value_dataAdmissao : null;
            // Parsed as an int, so a value whose text contains a decimal separator, such as
            // "1500.50", comes back as null rather than being truncated.
            result.valorMaximoAprovacaoOSPermitido = int.TryParse(dataSet.Tables[0].Rows[0]["VAL_MAX_APROVACAO_OS_PERMITIDO"].ToString(), out int _value_valAprovacaoOS) ? _value_valAprovacaoOS : null;
            result.utilizarSessaoUnica = char.TryParse(dataSet.Tables[0].Rows[0]["UTILIZAR_SESSAO_UNICA"].ToString().ToUpper(), out char _value_utilizarSessaoUnica) ? _value_utilizarSessaoUnica : null;
            result.marcaAtendimentoExterno = char.TryParse(dataSet.Tables[0].Rows[0]["MARCA_ATEND_EXTERNO"].ToString().ToUpper(), out char _value_marcaAtendimentoExterno) ? _value_marcaAtendimentoExterno : null;
            // Uses the same current culture parsing as PCTDESC_PERMITIDO, but a NULL cell gives
            // null here instead of an exception.
            result.percentualDescontoPermitidoFranquia = double.TryParse(dataSet.Tables[0].Rows[0]["PCTDESC_PERMITIDO_FRANQUIA"].ToString(), out double _value_percentualDescontoPermitidoFranquia) ? _value_percentualDescontoPermitidoFranquia : null;
            result.dataInativacao = DateTime.TryParse(dataSet.Tables[0].Rows[0]["DTA_INATIVACAO"].ToString(), out DateTime _value_dataInativacao) ? _value_dataInativacao : null;
            // DTA_ULT_TROCA_SENHA appears early in the SELECT list but is only mapped here. Its
            // position in the list has no effect, because every cell is read by name.
            result.dataUltimaTrocaSenha = DateTime.TryParse(dataSet.Tables[0].Rows[0]["DTA_ULT_TROCA_SENHA"].ToString(), out DateTime _value_dataUltimaTrocaSenha) ? _value_dataUltimaTrocaSenha : null;
            result.tipoTelaAutorizacao = char.TryParse(dataSet.Tables[0].Rows[0]["TIPO_TELA_AUTORIZACAO"].ToString().ToUpper(), out char _value_tipoTelaAutorizacao) ? _value_tipoTelaAutorizacao : null;
            result.tipoTelaSolicitacao = char.TryParse(dataSet.Tables[0].Rows[0]["TIPO_TELA_SOLICITACAO"].ToString().ToUpper(), out char _value_tipoTelaSolicitacao) ? _value_tipoTelaSolicitacao : null;
            // BLOQUEADO and IP_BLOQUEIO are copied as text with no case change, unlike the char
            // flags, which are upper-cased.
            result.bloqueado = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["BLOQUEADO"]);
            result.ipBloqueado = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["IP_BLOQUEIO"]);
            // A DDD is stored as an int, so a text value with leading zeros loses them, for
            // example "011" becomes 11.
            result.ddd = int.TryParse(dataSet.Tables[0].Rows[0]["DDD"].ToString(), out int _value_ddd) ? _value_ddd : null;
            // The phone number must fit in an int. Any value above 2147483647, such as
            // 11987654321, fails TryParse and gives null.
            result.telefone = int.TryParse(dataSet.Tables[0].Rows[0]["TELEFONE"].ToString(), out int _value_telefone) ? _value_telefone : null;
            // The listener port is kept as text through StringNull and is not checked as a number.
            result.portaListener = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["PORTA_LISTENER"]);
            result.origemLiberada = GeralUtils.StringNull(dataSet.Tables[0].Rows[0]["ORIGEM_LIBERADA"]);
            // By this point every mapped property has either a parsed value or null. The Parse
            // calls on USUARIO, INTERVALO_MSG and PCTDESC_PERMITIDO have already thrown if their
            // cells could not be converted.
            return result;
        }
    }
}
