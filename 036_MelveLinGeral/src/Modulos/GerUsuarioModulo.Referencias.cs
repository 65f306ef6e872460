/*
 * Reads and writes rows of the GER_USUARIO table and builds the user-picking dialogs, all through
 * the DbContext supplied by BaseModulo. The CRUD methods send SQL with ":Name" placeholders, and
 * the model object passed in (or an anonymous object) supplies the matching values by property
 * name. The small lookup methods each return one column or a derived value for a single user code.
 * The SelRegistro methods set SQL text, columns, key field and preselected values on a fresh
 * selector, then call execute as the last step before returning it. RetornaAbasInteresse combines
 * this table's flags with a brand read through GerRevendaModulo and a permission check from
 * FuncoesGerais.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Relatorios;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Enum;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Instance methods run every statement through the DbContext held by BaseModulo. The two
    /// static selectors never touch it, and neither do the SelRegistro instances that build their
    /// own SQL.
    /// </summary>
    public class GerUsuarioModulo :BaseModulo
    {
        #region Construtores
        /// <summary>
        /// Chains to the other constructor with a null context, so whatever context results is left
        /// to BaseModulo.
        /// </summary>
        public GerUsuarioModulo() : this(null) { }

        /// <summary>
        /// Passing a context lets this module run on the same connection and transaction as the
        /// caller's other modules.
        /// </summary>
        public GerUsuarioModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        #endregion

        #region Métodos públicos

        /// <summary>
        /// Returns every row of GER_USUARIO with no filter. Supplying a transaction lets the read
        /// see rows written earlier in that same transaction.
        /// </summary>
        public List<GerUsuarioBcoDadosModel> ObterListaGerUsuario(IDbTransaction transaction = null)
        {
            // Each column is aliased to a property name of GerUsuarioBcoDadosModel so the mapper
            // fills the model by name. A new column needs an alias here, in
            // ObterRegistroGerUsuario and in both write statements.
            var sql = @"SELECT 
						USUARIO Usuario,
						GERENTE Gerente,
						LOGIN Login,
						NOME Nome,
						SENHA Senha,
						STATUS Status,
						INTERVALO_MSG IntervaloMsg,
						GRUPO Grupo,
						EMAIL Email,
						IP Ip,
						PCTDESC_PERMITIDO PctdescPermitido,
						PCTDESC_PERMITIDO_MO PctdescPermitidoMo,
						ATIVO Ativo,
						TEMPO_MAXIMO TempoMaximo,
						LIMITE_CREDITO LimiteCredito,
						RAMAL_TELEFONICO RamalTelefonico,
						CODIGO_FUNCIONAL CodigoFuncional,
						QUAL_VLR_DEFAULT QualVlrDefault,
						POLITICA_VENDAPC PoliticaVendapc,
						HABILITAR_CONTROLE_VEICULO HabilitarControleVeiculo,
						HABILITAR_GERACAO_AGENDA HabilitarGeracaoAgenda,
						MOSTRAR_SEGURO_FINANC MostrarSeguroFinanc,
						HABILITAR_SELECAO_USUARIO HabilitarSelecaoUsuario,
						MOSTRAR_TELEFONE MostrarTelefone,
						MOSTRAR_CAMPANHA MostrarCampanha,
						TIPO_BARRA_OPCAO TipoBarraOpcao,
						TIPO_TELA_MANUTENCAO TipoTelaManutencao,
						HABILITAR_CONTATO_CLIENTE HabilitarContatoCliente,
						HABILITAR_MELHOR_TELEFONE HabilitarMelhorTelefone,
						HABILITAR_INFO_PROVIDENCIA HabilitarInfoProvidencia,
						HABILITAR_INFO_INTERESSE HabilitarInfoInteresse,
						HABILITAR_INFO_VEICULO HabilitarInfoVeiculo,
						HABILITAR_VEI_APRESENTADO HabilitarVeiApresentado,
						HABILITAR_DEPARTAMENTO HabilitarDepartamento,
						HABILITAR_VEI_INTERESSE HabilitarVeiInteresse,
						HABILITAR_INFO_ADICIONAL HabilitarInfoAdicional,
						HABILITAR_RECLAMACAO HabilitarReclamacao,
						HABILITAR_INTERESSE HabilitarInteresse,
						HABILITAR_VLR_NEGOCIACAO HabilitarVlrNegociacao,
						HABILITAR_TIPO_ATENDIMENTO HabilitarTipoAtendimento,
						REGISTRAR_RESULTADO_VENDA RegistrarResultadoVenda,
						REGISTRAR_ENTREGA_TECNICA RegistrarEntregaTecnica,
						REGISTRAR_VENDA_PERDIDA RegistrarVendaPerdida,
						HABILITAR_PJ_PROSPECT HabilitarPjProspect,
						TIPO_MANUTENCAO_CONTATO TipoManutencaoContato,
						REGISTRAR_CONCORRENTE RegistrarConcorrente,
						MOSTRAR_INFO_VEICULO MostrarInfoVeiculo,
						MOSTRAR_MSG_CHAVE MostrarMsgChave,
						HABILITAR_AGENDA_TIPO_FROTA HabilitarAgendaTipoFrota,
						QTD_VISITAS_DIA QtdVisitasDia,
						CLIENTE Cliente,
						VAL_DESPESA_PERMITIDO ValDespesaPermitido,
						APROVAR_DESPESA_OUTRA_REVENDA AprovarDespesaOutraRevenda,
						DTA_ULT_TROCA_SENHA DtaUltTrocaSenha,
						ABRIR_REGISTRO_VISITA AbrirRegistroVisita,
						MOSTRAR_INFO_VEICULO_PLAC MostrarInfoVeiculoPlac,
						CPF Cpf,
						CARGO Cargo,
						ENVIADO_H3S EnviadoH3s,
						NIVEL Nivel,
						HABILITAR_INFO_CONCORRENTE HabilitarInfoConcorrente,
						TIPO_CONTATO_PADRAO TipoContatoPadrao,
						HABILITAR_CONTATO_PADRAO HabilitarContatoPadrao,
						NFE_SERVICO_SENHA_ACESSO NfeServicoSenhaAcesso,
						ASSINATURA Assinatura,
						USUARIO_REDE UsuarioRede,
						REGISTRAR_NEGOCIACAO RegistrarNegociacao,
						TIPO_CONSULTA_FI TipoConsultaFi,
						REGISTRAR_CONTATO_PALM RegistrarContatoPalm,
						REGISTRAR_CAMPO_OBRIGATORIO RegistrarCampoObrigatorio,
						ENVIA_CORREIO_MKT_PERSEGUICAO EnviaCorreioMktPerseguicao,
						TIMES_VENDAS TimesVendas,
						RECEBE_ACAO_CORRETIVA RecebeAcaoCorretiva,
						DTA_ADMISSAO DtaAdmissao,
						VAL_MAX_APROVACAO_OS_PERMITIDO ValMaxAprovacaoOsPermitido,
						SKIN Skin,
						UTILIZAR_SESSAO_UNICA UtilizarSessaoUnica,
						MARCA_ATEND_EXTERNO MarcaAtendExterno,
						PCTDESC_PERMITIDO_FRANQUIA PctdescPermitidoFranquia,
						USUARIO_VIDA UsuarioVida,
						SENHA_VIDA SenhaVida,
						DTA_INATIVACAO DtaInativacao,
						TIPO_TELA_SOLICITACAO TipoTelaSolicitacao,
						TIPO_TELA_AUTORIZACAO TipoTelaAutorizacao,
						BLOQUEADO Bloqueado,
						IP_BLOQUEIO IpBloqueio,
						DTA_DIGITACAO_SENHA_ERRADA DtaDigitacaoSenhaErrada,
						NRO_DIGITACAO_SENHA_ERRADA NroDigitacaoSenhaErrada,
						ALTERA_SENHA_PRIMEIRO_ACESSO AlteraSenhaPrimeiroAcesso,
						DTA_ALTERACAO DtaAlteracao,
						TOKEN_UCAR_SELROZO TokenUcarSelrozo,
						DTA_GERACAO_TOKEN_UCAR DtaGeracaoTokenUcar,
						DTA_EXPIRACAO_TOKEN_UCAR DtaExpiracaoTokenUcar,
						TRANSACOES_EMITIR_NOTA TransacoesEmitirNota,
						SIGLA_USUARIO SiglaUsuario,
						CATEGORIAS_LIBERADAS CategoriasLiberadas,
						PCTDESCPLUS_PERMITIDO PctdescplusPermitido,
						DDD Ddd,
						TELEFONE Telefone
					FROM GER_USUARIO";
            // The empty anonymous object is passed because this statement has no placeholders.
            return base.DbContext.ObterLista<GerUsuarioBcoDadosModel>(sql, new { }, transaction, true);
        }

        /// <summary>
        /// Wraps the bare user code in a GerUsuarioBaseModel, so callers with only an int reach the
        /// keyed query outside any transaction.
        /// </summary>
        public GerUsuarioBcoDadosModel ObterRegistroGerUsuario(int usuario)
        {
            return ObterRegistroGerUsuario(new GerUsuarioBaseModel { Usuario = usuario }, null);
        }

        /// <summary>
        /// Only the Usuario property of identificadorRegistro is read, bound to :Usuario, which
        /// picks the single row by its key.
        /// </summary>
        public GerUsuarioBcoDadosModel ObterRegistroGerUsuario(MelveLin.DTO.Models.Geral.GerUsuarioBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // This column list must stay identical to the one in ObterListaGerUsuario so both
            // methods fill the same set of properties.
            var sql = @"SELECT 
						USUARIO Usuario,
						GERENTE Gerente,
						LOGIN Login,
						NOME Nome,
						SENHA Senha,
						STATUS Status,
						INTERVALO_MSG IntervaloMsg,
						GRUPO Grupo,
						EMAIL Email,
						IP Ip,
						PCTDESC_PERMITIDO PctdescPermitido,
						PCTDESC_PERMITIDO_MO PctdescPermitidoMo,
						ATIVO Ativo,
						TEMPO_MAXIMO TempoMaximo,
						LIMITE_CREDITO LimiteCredito,
						RAMAL_TELEFONICO RamalTelefonico,
						CODIGO_FUNCIONAL CodigoFuncional,
						QUAL_VLR_DEFAULT QualVlrDefault,
						POLITICA_VENDAPC PoliticaVendapc,
						HABILITAR_CONTROLE_VEICULO HabilitarControleVeiculo,
						HABILITAR_GERACAO_AGENDA HabilitarGeracaoAgenda,
						MOSTRAR_SEGURO_FINANC MostrarSeguroFinanc,
						HABILITAR_SELECAO_USUARIO HabilitarSelecaoUsuario,
						MOSTRAR_TELEFONE MostrarTelefone,
						MOSTRAR_CAMPANHA MostrarCampanha,
						TIPO_BARRA_OPCAO TipoBarraOpcao,
						TIPO_TELA_MANUTENCAO TipoTelaManutencao,
						HABILITAR_CONTATO_CLIENTE HabilitarContatoCliente,
						HABILITAR_MELHOR_TELEFONE HabilitarMelhorTelefone,
						HABILITAR_INFO_PROVIDENCIA HabilitarInfoProvidencia,
						HABILITAR_INFO_INTERESSE HabilitarInfoInteresse,
						HABILITAR_INFO_VEICULO HabilitarInfoVeiculo,
						HABILITAR_VEI_APRESENTADO HabilitarVeiApresentado,
						HABILITAR_DEPARTAMENTO HabilitarDepartamento,
						HABILITAR_VEI_INTERESSE HabilitarVeiInteresse,
						HABILITAR_INFO_ADICIONAL HabilitarInfoAdicional,
						HABILITAR_RECLAMACAO HabilitarReclamacao,
						HABILITAR_INTERESSE HabilitarInteresse,
						HABILITAR_VLR_NEGOCIACAO HabilitarVlrNegociacao,
						HABILITAR_TIPO_ATENDIMENTO HabilitarTipoAtendimento,
						REGISTRAR_RESULTADO_VENDA RegistrarResultadoVenda,
						REGISTRAR_ENTREGA_TECNICA RegistrarEntregaTecnica,
						REGISTRAR_VENDA_PERDIDA RegistrarVendaPerdida,
						HABILITAR_PJ_PROSPECT HabilitarPjProspect,
						TIPO_MANUTENCAO_CONTATO TipoManutencaoContato,
						REGISTRAR_CONCORRENTE RegistrarConcorrente,
						MOSTRAR_INFO_VEICULO MostrarInfoVeiculo,
						MOSTRAR_MSG_CHAVE MostrarMsgChave,
						HABILITAR_AGENDA_TIPO_FROTA HabilitarAgendaTipoFrota,
						QTD_VISITAS_DIA QtdVisitasDia,
						CLIENTE Cliente,
						VAL_DESPESA_PERMITIDO ValDespesaPermitido,
						APROVAR_DESPESA_OUTRA_REVENDA AprovarDespesaOutraRevenda,
						DTA_ULT_TROCA_SENHA DtaUltTrocaSenha,
						ABRIR_REGISTRO_VISITA AbrirRegistroVisita,
						MOSTRAR_INFO_VEICULO_PLAC MostrarInfoVeiculoPlac,
						CPF Cpf,
						CARGO Cargo,
						ENVIADO_H3S EnviadoH3s,
						NIVEL Nivel,
						HABILITAR_INFO_CONCORRENTE HabilitarInfoConcorrente,
						TIPO_CONTATO_PADRAO TipoContatoPadrao,
						HABILITAR_CONTATO_PADRAO HabilitarContatoPadrao,
						NFE_SERVICO_SENHA_ACESSO NfeServicoSenhaAcesso,
						ASSINATURA Assinatura,
						USUARIO_REDE UsuarioRede,
						REGISTRAR_NEGOCIACAO RegistrarNegociacao,
						TIPO_CONSULTA_FI TipoConsultaFi,
						REGISTRAR_CONTATO_PALM RegistrarContatoPalm,
						REGISTRAR_CAMPO_OBRIGATORIO RegistrarCampoObrigatorio,
						ENVIA_CORREIO_MKT_PERSEGUICAO EnviaCorreioMktPerseguicao,
						TIMES_VENDAS TimesVendas,
						RECEBE_ACAO_CORRETIVA RecebeAcaoCorretiva,
						DTA_ADMISSAO DtaAdmissao,
						VAL_MAX_APROVACAO_OS_PERMITIDO ValMaxAprovacaoOsPermitido,
						SKIN Skin,
						UTILIZAR_SESSAO_UNICA UtilizarSessaoUnica,
						MARCA_ATEND_EXTERNO MarcaAtendExterno,
						PCTDESC_PERMITIDO_FRANQUIA PctdescPermitidoFranquia,
						USUARIO_VIDA UsuarioVida,
						SENHA_VIDA SenhaVida,
						DTA_INATIVACAO DtaInativacao,
						TIPO_TELA_SOLICITACAO TipoTelaSolicitacao,
						TIPO_TELA_AUTORIZACAO TipoTelaAutorizacao,
						BLOQUEADO Bloqueado,
						IP_BLOQUEIO IpBloqueio,
						DTA_DIGITACAO_SENHA_ERRADA DtaDigitacaoSenhaErrada,
						NRO_DIGITACAO_SENHA_ERRADA NroDigitacaoSenhaErrada,
						ALTERA_SENHA_PRIMEIRO_ACESSO AlteraSenhaPrimeiroAcesso,
						DTA_ALTERACAO DtaAlteracao,
						TOKEN_UCAR_SELROZO TokenUcarSelrozo,
						DTA_GERACAO_TOKEN_UCAR DtaGeracaoTokenUcar,
						DTA_EXPIRACAO_TOKEN_UCAR DtaExpiracaoTokenUcar,
						TRANSACOES_EMITIR_NOTA TransacoesEmitirNota,
						SIGLA_USUARIO SiglaUsuario,
						CATEGORIAS_LIBERADAS CategoriasLiberadas,
						PCTDESCPLUS_PERMITIDO PctdescplusPermitido,
						DDD Ddd,
						TELEFONE Telefone
					FROM GER_USUARIO 
					WHERE 
						USUARIO = :Usuario";
            // Obter maps at most one row onto the model. Callers in this file null-check the
            // results of Obter calls.
            return base.DbContext.Obter<GerUsuarioBcoDadosModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Inserts one complete row. The USUARIO key comes from registro and is not generated here.
        /// A zero row count is reported in the returned text, while database errors propagate
        /// unchanged because this method has no try block.
        /// </summary>
        public string CriaRegistroGerUsuario(GerUsuarioBcoDadosModel registro, IDbTransaction transaction = null)
        {
            // The column list and the VALUES list are paired by position. Each ":Name" must match
            // a readable property of registro, so adding a column means adding it to both lists in
            // the same place.
            var sql = @"INSERT INTO GER_USUARIO (
					USUARIO,
					GERENTE,
					LOGIN,
					NOME,
					SENHA,
					STATUS,
					INTERVALO_MSG,
					GRUPO,
					EMAIL,
					IP,
					PCTDESC_PERMITIDO,
					PCTDESC_PERMITIDO_MO,
					ATIVO,
					TEMPO_MAXIMO,
					LIMITE_CREDITO,
					RAMAL_TELEFONICO,
					CODIGO_FUNCIONAL,
					QUAL_VLR_DEFAULT,
					POLITICA_VENDAPC,
					HABILITAR_CONTROLE_VEICULO,
					HABILITAR_GERACAO_AGENDA,
					MOSTRAR_SEGURO_FINANC,
					HABILITAR_SELECAO_USUARIO,
					MOSTRAR_TELEFONE,
					MOSTRAR_CAMPANHA,
					TIPO_BARRA_OPCAO,
					TIPO_TELA_MANUTENCAO,
					HABILITAR_CONTATO_CLIENTE,
					HABILITAR_MELHOR_TELEFONE,
					HABILITAR_INFO_PROVIDENCIA,
					HABILITAR_INFO_INTERESSE,
					HABILITAR_INFO_VEICULO,
					HABILITAR_VEI_APRESENTADO,
					HABILITAR_DEPARTAMENTO,
					HABILITAR_VEI_INTERESSE,
					HABILITAR_INFO_ADICIONAL,
					HABILITAR_RECLAMACAO,
					HABILITAR_INTERESSE,
					HABILITAR_VLR_NEGOCIACAO,
					HABILITAR_TIPO_ATENDIMENTO,
					REGISTRAR_RESULTADO_VENDA,
					REGISTRAR_ENTREGA_TECNICA,
					REGISTRAR_VENDA_PERDIDA,
					HABILITAR_PJ_PROSPECT,
					TIPO_MANUTENCAO_CONTATO,
					REGISTRAR_CONCORRENTE,
					MOSTRAR_INFO_VEICULO,
					MOSTRAR_MSG_CHAVE,
					HABILITAR_AGENDA_TIPO_FROTA,
					QTD_VISITAS_DIA,
					CLIENTE,
					VAL_DESPESA_PERMITIDO,
					APROVAR_DESPESA_OUTRA_REVENDA,
					DTA_ULT_TROCA_SENHA,
					ABRIR_REGISTRO_VISITA,
					MOSTRAR_INFO_VEICULO_PLAC,
					CPF,
					CARGO,
					ENVIADO_H3S,
					NIVEL,
					HABILITAR_INFO_CONCORRENTE,
					TIPO_CONTATO_PADRAO,
					HABILITAR_CONTATO_PADRAO,
					NFE_SERVICO_SENHA_ACESSO,
					ASSINATURA,
					USUARIO_REDE,
					REGISTRAR_NEGOCIACAO,
					TIPO_CONSULTA_FI,
					REGISTRAR_CONTATO_PALM,
					REGISTRAR_CAMPO_OBRIGATORIO,
					ENVIA_CORREIO_MKT_PERSEGUICAO,
					TIMES_VENDAS,
					RECEBE_ACAO_CORRETIVA,
					DTA_ADMISSAO,
					VAL_MAX_APROVACAO_OS_PERMITIDO,
					SKIN,
					UTILIZAR_SESSAO_UNICA,
					MARCA_ATEND_EXTERNO,
					PCTDESC_PERMITIDO_FRANQUIA,
					USUARIO_VIDA,
					SENHA_VIDA,
					DTA_INATIVACAO,
					TIPO_TELA_SOLICITACAO,
					TIPO_TELA_AUTORIZACAO,
					BLOQUEADO,
					IP_BLOQUEIO,
					DTA_DIGITACAO_SENHA_ERRADA,
					NRO_DIGITACAO_SENHA_ERRADA,
					ALTERA_SENHA_PRIMEIRO_ACESSO,
					DTA_ALTERACAO,
					TOKEN_UCAR_SELROZO,
					DTA_GERACAO_TOKEN_UCAR,
					DTA_EXPIRACAO_TOKEN_UCAR,
					TRANSACOES_EMITIR_NOTA,
					SIGLA_USUARIO,
					CATEGORIAS_LIBERADAS,
					PCTDESCPLUS_PERMITIDO,
					DDD,
					TELEFONE)
					VALUES (
					:Usuario,
					:Gerente,
					:Login,
					:Nome,
					:Senha,
					:Status,
					:IntervaloMsg,
					:Grupo,
					:Email,
					:Ip,
					:PctdescPermitido,
					:PctdescPermitidoMo,
					:Ativo,
					:TempoMaximo,
					:LimiteCredito,
					:RamalTelefonico,
					:CodigoFuncional,
					:QualVlrDefault,
					:PoliticaVendapc,
					:HabilitarControleVeiculo,
					:HabilitarGeracaoAgenda,
					:MostrarSeguroFinanc,
					:HabilitarSelecaoUsuario,
					:MostrarTelefone,
					:MostrarCampanha,
					:TipoBarraOpcao,
					:TipoTelaManutencao,
					:HabilitarContatoCliente,
					:HabilitarMelhorTelefone,
					:HabilitarInfoProvidencia,
					:HabilitarInfoInteresse,
					:HabilitarInfoVeiculo,
					:HabilitarVeiApresentado,
					:HabilitarDepartamento,
					:HabilitarVeiInteresse,
					:HabilitarInfoAdicional,
					:HabilitarReclamacao,
					:HabilitarInteresse,
					:HabilitarVlrNegociacao,
					:HabilitarTipoAtendimento,
					:RegistrarResultadoVenda,
					:RegistrarEntregaTecnica,
					:RegistrarVendaPerdida,
					:HabilitarPjProspect,
					:TipoManutencaoContato,
					:RegistrarConcorrente,
					:MostrarInfoVeiculo,
					:MostrarMsgChave,
					:HabilitarAgendaTipoFrota,
					:QtdVisitasDia,
					:Cliente,
					:ValDespesaPermitido,
					:AprovarDespesaOutraRevenda,
					:DtaUltTrocaSenha,
					:AbrirRegistroVisita,
					:MostrarInfoVeiculoPlac,
					:Cpf,
					:Cargo,
					:EnviadoH3s,
					:Nivel,
					:HabilitarInfoConcorrente,
					:TipoContatoPadrao,
					:HabilitarContatoPadrao,
					:NfeServicoSenhaAcesso,
					:Assinatura,
					:UsuarioRede,
					:RegistrarNegociacao,
					:TipoConsultaFi,
					:RegistrarContatoPalm,
					:RegistrarCampoObrigatorio,
					:EnviaCorreioMktPerseguicao,
					:TimesVendas,
					:RecebeAcaoCorretiva,
					:DtaAdmissao,
					:ValMaxAprovacaoOsPermitido,
					:Skin,
					:UtilizarSessaoUnica,
					:MarcaAtendExterno,
					:PctdescPermitidoFranquia,
					:UsuarioVida,
					:SenhaVida,
					:DtaInativacao,
					:TipoTelaSolicitacao,
					:TipoTelaAutorizacao,
					:Bloqueado,
					:IpBloqueio,
					:DtaDigitacaoSenhaErrada,
					:NroDigitacaoSenhaErrada,
					:AlteraSenhaPrimeiroAcesso,
					:DtaAlteracao,
					:TokenUcarSelrozo,
					:DtaGeracaoTokenUcar,
					:DtaExpiracaoTokenUcar,
					:TransacoesEmitirNota,
					:SiglaUsuario,
					:CategoriasLiberadas,
					:PctdescplusPermitido,
					:Ddd,
					:Telefone)";
            // Execute returns the number of affected rows. A single-row INSERT gives 1 on success.
            var ret = base.DbContext.Execute(sql, registro , transaction);
            // Any positive count counts as success. A count of 0 produces the second message
            // instead of an exception.
            if(ret > 0)
                return $"Registro gravado com sucesso";
            else
                return $"Nenhum registro foi gravado";
        }

        /// <summary>
        /// registro holds the new values and identificadorRegistro holds the key of the row to
        /// change. Keeping them apart is what lets the key itself be changed.
        /// </summary>
        public string AlteraRegistroGerUsuario(GerUsuarioBcoDadosModel registro, GerUsuarioBaseModel identificadorRegistro
, IDbTransaction transaction = null)
        {
            // SET also writes USUARIO = :Usuario, and WHERE matches :OriginalUsuario, a separate
            // name. The object built from both arguments must expose OriginalUsuario alongside the
            // new values. For example, a new code of 12 with an original of 7 renumbers row 7 to
            // 12.
            var sql = @"UPDATE GER_USUARIO SET 
						USUARIO = :Usuario,
						GERENTE = :Gerente,
						LOGIN = :Login,
						NOME = :Nome,
						SENHA = :Senha,
						STATUS = :Status,
						INTERVALO_MSG = :IntervaloMsg,
						GRUPO = :Grupo,
						EMAIL = :Email,
						IP = :Ip,
						PCTDESC_PERMITIDO = :PctdescPermitido,
						PCTDESC_PERMITIDO_MO = :PctdescPermitidoMo,
						ATIVO = :Ativo,
						TEMPO_MAXIMO = :TempoMaximo,
						LIMITE_CREDITO = :LimiteCredito,
						RAMAL_TELEFONICO = :RamalTelefonico,
						CODIGO_FUNCIONAL = :CodigoFuncional,
						QUAL_VLR_DEFAULT = :QualVlrDefault,
						POLITICA_VENDAPC = :PoliticaVendapc,
						HABILITAR_CONTROLE_VEICULO = :HabilitarControleVeiculo,
						HABILITAR_GERACAO_AGENDA = :HabilitarGeracaoAgenda,
						MOSTRAR_SEGURO_FINANC = :MostrarSeguroFinanc,
						HABILITAR_SELECAO_USUARIO = :HabilitarSelecaoUsuario,
						MOSTRAR_TELEFONE = :MostrarTelefone,
						MOSTRAR_CAMPANHA = :MostrarCampanha,
						TIPO_BARRA_OPCAO = :TipoBarraOpcao,
						TIPO_TELA_MANUTENCAO = :TipoTelaManutencao,
						HABILITAR_CONTATO_CLIENTE = :HabilitarContatoCliente,
						HABILITAR_MELHOR_TELEFONE = :HabilitarMelhorTelefone,
						HABILITAR_INFO_PROVIDENCIA = :HabilitarInfoProvidencia,
						HABILITAR_INFO_INTERESSE = :HabilitarInfoInteresse,
						HABILITAR_INFO_VEICULO = :HabilitarInfoVeiculo,
						HABILITAR_VEI_APRESENTADO = :HabilitarVeiApresentado,
						HABILITAR_DEPARTAMENTO = :HabilitarDepartamento,
						HABILITAR_VEI_INTERESSE = :HabilitarVeiInteresse,
						HABILITAR_INFO_ADICIONAL = :HabilitarInfoAdicional,
						HABILITAR_RECLAMACAO = :HabilitarReclamacao,
						HABILITAR_INTERESSE = :HabilitarInteresse,
						HABILITAR_VLR_NEGOCIACAO = :HabilitarVlrNegociacao,
						HABILITAR_TIPO_ATENDIMENTO = :HabilitarTipoAtendimento,
						REGISTRAR_RESULTADO_VENDA = :RegistrarResultadoVenda,
						REGISTRAR_ENTREGA_TECNICA = :RegistrarEntregaTecnica,
						REGISTRAR_VENDA_PERDIDA = :RegistrarVendaPerdida,
						HABILITAR_PJ_PROSPECT = :HabilitarPjProspect,
						TIPO_MANUTENCAO_CONTATO = :TipoManutencaoContato,
						REGISTRAR_CONCORRENTE = :RegistrarConcorrente,
						MOSTRAR_INFO_VEICULO = :MostrarInfoVeiculo,
						MOSTRAR_MSG_CHAVE = :MostrarMsgChave,
						HABILITAR_AGENDA_TIPO_FROTA = :HabilitarAgendaTipoFrota,
						QTD_VISITAS_DIA = :QtdVisitasDia,
						CLIENTE = :Cliente,
						VAL_DESPESA_PERMITIDO = :ValDespesaPermitido,
						APROVAR_DESPESA_OUTRA_REVENDA = :AprovarDespesaOutraRevenda,
						DTA_ULT_TROCA_SENHA = :DtaUltTrocaSenha,
						ABRIR_REGISTRO_VISITA = :AbrirRegistroVisita,
						MOSTRAR_INFO_VEICULO_PLAC = :MostrarInfoVeiculoPlac,
						CPF = :Cpf,
						CARGO = :Cargo,
						ENVIADO_H3S = :EnviadoH3s,
						NIVEL = :Nivel,
						HABILITAR_INFO_CONCORRENTE = :HabilitarInfoConcorrente,
						TIPO_CONTATO_PADRAO = :TipoContatoPadrao,
						HABILITAR_CONTATO_PADRAO = :HabilitarContatoPadrao,
						NFE_SERVICO_SENHA_ACESSO = :NfeServicoSenhaAcesso,
						ASSINATURA = :Assinatura,
						USUARIO_REDE = :UsuarioRede,
						REGISTRAR_NEGOCIACAO = :RegistrarNegociacao,
						TIPO_CONSULTA_FI = :TipoConsultaFi,
						REGISTRAR_CONTATO_PALM = :RegistrarContatoPalm,
						REGISTRAR_CAMPO_OBRIGATORIO = :RegistrarCampoObrigatorio,
						ENVIA_CORREIO_MKT_PERSEGUICAO = :EnviaCorreioMktPerseguicao,
						TIMES_VENDAS = :TimesVendas,
						RECEBE_ACAO_CORRETIVA = :RecebeAcaoCorretiva,
						DTA_ADMISSAO = :DtaAdmissao,
						VAL_MAX_APROVACAO_OS_PERMITIDO = :ValMaxAprovacaoOsPermitido,
						SKIN = :Skin,
						UTILIZAR_SESSAO_UNICA = :UtilizarSessaoUnica,
						MARCA_ATEND_EXTERNO = :MarcaAtendExterno,
						PCTDESC_PERMITIDO_FRANQUIA = :PctdescPermitidoFranquia,
						USUARIO_VIDA = :UsuarioVida,
						SENHA_VIDA = :SenhaVida,
						DTA_INATIVACAO = :DtaInativacao,
						TIPO_TELA_SOLICITACAO = :TipoTelaSolicitacao,
						TIPO_TELA_AUTORIZACAO = :TipoTelaAutorizacao,
						BLOQUEADO = :Bloqueado,
						IP_BLOQUEIO = :IpBloqueio,
						DTA_DIGITACAO_SENHA_ERRADA = :DtaDigitacaoSenhaErrada,
						NRO_DIGITACAO_SENHA_ERRADA = :NroDigitacaoSenhaErrada,
						ALTERA_SENHA_PRIMEIRO_ACESSO = :AlteraSenhaPrimeiroAcesso,
						DTA_ALTERACAO = :DtaAlteracao,
						TOKEN_UCAR_SELROZO = :TokenUcarSelrozo,
						DTA_GERACAO_TOKEN_UCAR = :DtaGeracaoTokenUcar,
						DTA_EXPIRACAO_TOKEN_UCAR = :DtaExpiracaoTokenUcar,
						TRANSACOES_EMITIR_NOTA = :TransacoesEmitirNota,
						SIGLA_USUARIO = :SiglaUsuario,
						CATEGORIAS_LIBERADAS = :CategoriasLiberadas,
						PCTDESCPLUS_PERMITIDO = :PctdescplusPermitido,
						DDD = :Ddd,
						TELEFONE = :Telefone
					WHERE
						USUARIO = :OriginalUsuario";
            // Any database error is rethrown as BeltaroException with the original exception's
            // text appended to the message.
            try
            {
                // GerUsuarioUpdateModel merges both arguments into one parameter object, because
                // Execute takes a single parameter source.
                var ret = DbContext.Execute(sql, new GerUsuarioUpdateModel(registro, identificadorRegistro) , transaction);
                // No row with the original key gives 0 and the "nothing updated" message. This
                // case does not reach the catch block.
                if(ret > 0)
                    return $"Registro atualizado com sucesso";
                else
                    return $"Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
               // The exception is concatenated straight onto the message, so its full ToString
               // text, stack trace included, follows the sentence with no separator. statusCode
               // and source are passed as null.
               throw new BeltaroException($"Erro ao atualizar registro na tabela 'GER_USUARIO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada."+e, "", statusCode: null, source: null);
            }
        }

        /// <summary>
        /// Deletes by key. A failure, for example a row still referenced elsewhere, becomes a
        /// BeltaroException; zero matching rows returns a message.
        /// </summary>
        public string ExcluiRegistroGerUsuario(int Usuario, IDbTransaction transaction = null)
        {
            // USUARIO is the table key, so at most one row matches unless the key is not unique in
            // the database.
            var sql = @"DELETE FROM GER_USUARIO WHERE USUARIO = :Usuario";
            try
            {
                // A GerUsuarioBcoDadosModel is built only to carry Usuario for the :Usuario
                // placeholder. Its other properties are not referenced by the statement.
                var ret = DbContext.Execute(sql, new GerUsuarioBcoDadosModel{ Usuario = Usuario} , transaction);
                // The count is included in the text, so a normal delete returns "1 registro(s)
                // excluído(s) com sucesso".
                if(ret > 0)
                    return $"{ret} registro(s) excluído(s) com sucesso";
                else
                    return $"Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                 // Unlike the update path, only the message is passed, so the optional arguments
                 // of BeltaroException keep their defaults.
                 throw new BeltaroException($"Erro ao excluir registro na tabela 'GER_USUARIO'."+e);
            }
        }

        /// <summary>
        /// Decides which interest-screen tabs a user sees. empresa and revenda are used only to
        /// read the brand. The tab flags come from the user's row alone, and the origin-traffic
        /// option comes from a permission check.
        /// </summary>
        public RetornoAbasInteresse RetornaAbasInteresse(int empresa, int revenda, int usuario)
        {
            // Created with its parameterless constructor, not with this module's DbContext.
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
            // Every tab starts false. The checks below only switch tabs on and never back off, so
            // their order does not change the result.
            RetornoAbasInteresse retorno = new RetornoAbasInteresse
            {
                FormaContato = false,
                VeiculoInteresse = false,
                InfoAdicional = false,
                Financiamento = false,
                Departamento = false,
                VeiculoApresentado = false,
                TestDrive = false,
                InformacoesVeiculoInteresse = false,
                CampoObrigatorio = false
            };

            // The brand is read for the dealership before the user flags; only the exact value
            // "VW" sets Teltara, any other value or null leaves it false.
            string marca = gerRevendaModulo.ObterMarca(empresa, revenda);

            // The eight flag columns map onto ValidaAbasInteresse properties that are compared to
            // the char 'S' below.
            var servico = DbContext.Obter<ValidaAbasInteresse>(@" 
                          SELECT HABILITAR_INFO_INTERESSE InfoInteresse,
                                 HABILITAR_INFO_VEICULO InfoVeiculo,
                                 HABILITAR_VEI_APRESENTADO VeiApresentado,
                                 HABILITAR_DEPARTAMENTO Departamento,
                                 HABILITAR_VEI_INTERESSE VeiInteresse,
                                 HABILITAR_INFO_ADICIONAL InfoAdicional,
                                 HABILITAR_AGENDA_TIPO_FROTA AgendaTipoFrota,
                                 REGISTRAR_CAMPO_OBRIGATORIO CampoObrigatorio
                            from GER_USUARIO
                           where USUARIO = :usuario", new { usuario = usuario });

            if (marca == "VW")
            {
                retorno.Teltara = true;
            }
            else
            {
                retorno.Teltara = false;
            }            

            // Asks FuncoesGerais whether this user holds function code 341. The result does not
            // depend on the flag row or on the brand.
            retorno.ExibeOrigemTrafego = new FuncoesGerais().PermissaoFuncao(usuario, 341);

            // With no user row, every tab stays false except Teltara and ExibeOrigemTrafego,
            // which are set above.
            if (servico != null)
            {
                // Only an exact uppercase 'S' enables a tab. 'N', lowercase 's' or an empty value
                // leave it false.
                if (servico.InfoInteresse == 'S')
                {
                    retorno.FormaContato = true;
                }

                // One flag switches on three tabs at once: vehicle of interest, additional info
                // and financing.
                if (servico.InfoAdicional == 'S')
                {
                    retorno.VeiculoInteresse = true;
                    retorno.InfoAdicional = true;
                    retorno.Financiamento = true;
                }

                // VeiculoInteresse can be enabled by four different flags: InfoAdicional,
                // Departamento, VeiInteresse and AgendaTipoFrota. For example, a row with only
                // HABILITAR_AGENDA_TIPO_FROTA = 'S' ends with VeiculoInteresse true and every
                // other flag tab false.
                if (servico.Departamento == 'S' || servico.VeiInteresse == 'S')
                {
                    retorno.VeiculoInteresse = true;
                }
                
                if (servico.Departamento == 'S') retorno.Departamento = true;
                
                if (servico.VeiInteresse == 'S') retorno.VeiculoInteresse = true;

                // The presented-vehicle flag controls two tabs, VeiculoApresentado and TestDrive.
                if (servico.VeiApresentado == 'S')
                {
                    retorno.VeiculoApresentado = true;
                    retorno.TestDrive = true;
                }

                if (servico.InfoVeiculo == 'S') retorno.InformacoesVeiculoInteresse = true;

                if (servico.AgendaTipoFrota == 'S') retorno.VeiculoInteresse = true;

                if (servico.CampoObrigatorio == 'S') retorno.CampoObrigatorio = true;
            }

            // The result reflects the brand, the permission and whatever flags were found. A
            // missing user row leaves only the first two set.
            return retorno;
        }

        /// <summary>
        /// Maps a login to its numeric user code. The nullable int return type leaves room for a
        /// login with no matching row.
        /// </summary>
        public int? RetornaUsuarioLogin(string login)
        {
            var sql = "select USUARIO from GER_USUARIO where LOGIN = :login ";

            return DbContext.ExecuteScalar<int?>(sql, new { login = login });
        }

        /// <summary>
        /// Returns only NOME for the given user code.
        /// </summary>
        public string ObterNomeUsuario(int pUsuario)
        {
            var sql = "SELECT NOME FROM GER_USUARIO WHERE USUARIO = :Usuario";

            return DbContext.ExecuteScalar<string>(sql, new { Usuario = pUsuario });
        }

        /// <summary>
        /// The left join keeps the user's own list even when the group row is missing. A row is
        /// returned only when at least one of the two lists is filled, so an empty result means
        /// neither the user nor the group has one. Both values come back so the caller can choose
        /// which applies.
        /// </summary>
        public List<TransacoesPermitidasUsuarioGrupoModel> RetornaTransacoesPermitidasParaUsuario(int usuario)
        {
            var sql = @" select gu.TRANSACOES_EMITIR_NOTA TransacoesPermUsuario,
                             gg.TRANSACOES_EMITIR_NOTA TransacoesPermGrupo
                        from GER_USUARIO gu
                             left join GER_GRUPO gg
                               on gg.GRUPO = gu.GRUPO
                       where gu.USUARIO = :usuario
                         and (gu.TRANSACOES_EMITIR_NOTA is not null or gg.TRANSACOES_EMITIR_NOTA is not null)";

            return DbContext.ObterLista<TransacoesPermitidasUsuarioGrupoModel>(sql, new { usuario = usuario });
        }

        /// <summary>
        /// Obtém o parâmetro de romaneio de peças configurado para o usuário na empresa e revenda.
        /// </summary>
        /// <param name="empresa">Empresa de origem</param>
        /// <param name="revenda">Revenda de origem</param>
        /// <param name="usuario">Usuário autenticado</param>
        /// <returns>
        /// O valor do parâmetro de romaneio de peças
        /// </returns>
        public int ObterRomaneioPecas(int empresa, int revenda, int usuario)
        {
            // The parameter is keyed by company, dealership and user together. A user with
            // settings for several dealerships gets the value for the requested pair only.
            var sql = "Select ROMANEIO_PECAS from GER_USUARIO_ROMANEIO \n" +
                      "                         where EMPRESA = :empresa \n" +
                      "                           and REVENDA = :revenda \n" +
                      "                           and USUARIO = :usuario";

            // The anonymous object supplies Empresa, Revenda and Usuario for the three
            // placeholders, and the single column is read as an int.
            return DbContext.ObterScalar<int>(sql, new { Empresa = empresa, Revenda = revenda, Usuario = usuario });
        }

        /// <summary>
        /// Returns the raw TIPO_TELA_SOLICITACAO value for one user.
        /// </summary>
        public string RetornaTipoTelaSolicitacao(int usuario)
        {
            return DbContext.Obter<string>("Select TIPO_TELA_SOLICITACAO from GER_USUARIO where USUARIO = :usuario", new { usuario = usuario });
        }

        public string RetornaLogin(int usuario)
        {
            // Reverse of RetornaUsuarioLogin: code to login.
            var sql = "select LOGIN from GER_USUARIO where USUARIO = :usuario ";
            return DbContext.Obter<string>(sql, new { usuario = usuario });
        }

        public string RetornaUsuarioPerfil(int usuario)
        {
            // The CASE turns the four STATUS codes into labels. There is no ELSE, so any other
            // code yields NULL. For example, 'G' gives 'Gerente' and 'X' gives no label.
            var sql = @"SELECT 
							CASE
								WHEN STATUS = 'A' THEN 'Administrador'
								WHEN STATUS = 'D' THEN 'Diretor'
								WHEN STATUS = 'G' THEN 'Gerente'
								WHEN STATUS = 'U' THEN 'Usuário'
							END AS UsuarioPerfil
						FROM 
							GER_USUARIO
						WHERE 
							USUARIO = :usuario";
            return DbContext.Obter<string>(sql, new { usuario = usuario });
        }

        public int RetornaGrupoUsuario(int usuario)
        {
            // GRUPO is the key RetornaTransacoesPermitidasParaUsuario uses to join GER_GRUPO.
            var sql = @"SELECT 
							GRUPO
						FROM 
							GER_USUARIO
						WHERE 
							USUARIO = :usuario";
            return DbContext.ObterScalar<int>(sql, new { usuario = usuario });
        }

        public string RetornaStatusUsuario(int usuario)
        {
            // Returns the raw STATUS code, the same value RetornaUsuarioPerfil turns into a label.
            var sql = @"SELECT 
							STATUS
						FROM 
							GER_USUARIO
						WHERE 
							USUARIO = :usuario";
            return DbContext.Obter<string>(sql, new { usuario = usuario });
        }

        /// <summary>
        /// Static selector of active users. funcao limits the list to holders of that function, and
        /// usuariosExcluidos removes codes. Both values are written into the SQL text rather than
        /// bound as parameters.
        /// </summary>
        public static SelRegistro SelRegistroUsuario(int[] usuariosExcluidos = null, int? funcao = null, string selecionados = "")
        {
            var busca = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.",
                fCampoDescricao = "Nome",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new[] { "Cód.", "Nome" },
                fCommandText = $@"SELECT GU.USUARIO, GU.LOGIN 
                                    FROM GER_USUARIO GU 
                              INNER JOIN GER_FUNCAO_USUARIO GFU on (GU.USUARIO = GFU.USUARIO) 
                                   WHERE {(funcao != null ? $"GFU.FUNCAO = {funcao} AND" : "")}
                                         GU.ATIVO = 'S'
									 AND GU.USUARIO NOT IN ({(!usuariosExcluidos.IsAny() ? " -1" : string.Join(',', usuariosExcluidos))})
                                ORDER BY GU.USUARIO",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = selecionados
            };

            // execute runs the configured query, so every property above must already be set at
            // this point.
            busca.execute();

            return busca;
        }

        /// <summary>
        /// Static multi-choice selector ordered by name. BLOQUEADO = 'N' also leaves out users
        /// whose BLOQUEADO is NULL, because a NULL comparison is not true in SQL.
        /// </summary>
        public static SelRegistro SelRegistroUsuariosXentry(string selecionados)
        {
            var sql = @"SELECT GU.USUARIO, GU.NOME 
                                FROM GER_USUARIO GU 
                               WHERE GU.BLOQUEADO = 'N'
                               ORDER BY GU.NOME ASC";
            // No fCampoDescricao is set here, unlike most selectors in this module.
            // fMultiplaEscolha is true, so selecionados may carry several keys.
            var busca = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Usuário",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new[] { "Usuário", "Nome" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = selecionados
            };

            busca.execute();

            return busca;
        }

        /// <summary>
        /// Loads the seller code, name and status linked to a user, for use as initial filter
        /// values.
        /// </summary>
        public ObterUsuarioFiltroInicial ObterUsuarioFiltroInicial(int usuario)
        {
            var sql = $@"	SELECT V.VENDEDOR Id
								,V.NOME Nome
								,U.STATUS Status
							FROM FAT_VENDEDOR V
								INNER JOIN GER_USUARIO U ON U.USUARIO = V.USUARIO
							WHERE U.USUARIO = :Usuario ";
            // The inner join with FAT_VENDEDOR means a user with no seller row gets no model back.
            var modelo = DbContext.Obter<ObterUsuarioFiltroInicial>(sql, new {Usuario = usuario});

            if (modelo != null) {
                // The date range is added only when a row was found, with start and end both set
                // to the current moment. Otherwise the method returns whatever Obter produced.
                modelo.DataCorrente = new DataPeriodoInicioFimModel {
                    DataIncio = DateTime.Now,
                    DataFim = DateTime.Now
                };
            }

            return modelo;
        }

        /// <summary>
        /// Only five properties of the returned model are filled from the table. Every other
        /// property keeps its default value, so callers must not rely on them.
        /// </summary>
        public GerUsuarioBcoDadosModel RetornaRegistrosContatosInteressesGerUsuario(int usuario)
        {
            var servico = DbContext.Obter<GerUsuarioBcoDadosModel>(@"Select HABILITAR_VLR_NEGOCIACAO HabilitarVlrNegociacao,
                          ABRIR_REGISTRO_VISITA AbrirRegistroVisita,
                          HABILITAR_AGENDA_TIPO_FROTA HabilitarAgendaTipoFrota,
                          TIPO_CONTATO_PADRAO TipoContatoPadrao,
                          HABILITAR_CONTATO_PADRAO HabilitarContatoPadrao
                     from GER_USUARIO
                    where USUARIO = :usuario", new { usuario = usuario });
            return servico;
        }

        /// <summary>
        /// index picks the query. 0 or any unlisted value keeps the base ATIVO = 'S' list. Cases 1
        /// and 2 also accept a NULL ATIVO. Case 3 lists sellers of one company, case 4 drops the
        /// login column, and case 5 only changes the description field.
        /// </summary>
        public SelRegistro SelRegistroUsuariosAtivos(SelRegistroUsuariosAtivosModel filtro, int index = 0)
        {
            var busca = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.",
                fCampoDescricao = "Cód.",
                fCaption = "Seleção de usuários",
                Colunas = new[] { "Cod.", "Login", "Nome" },
                fCommandText = @" select USUARIO, LOGIN, NOME 
                                        from GER_USUARIO 
                                       where ATIVO = 'S' ",
                fIndice = 0,
                fMultiplaEscolha = filtro.MultiplaEscolha,
                fSelecionados = filtro.Selecionados
            };

            // Each case replaces fCommandText before execute. Case 4 also replaces Colunas,
            // because its query returns two columns instead of three.
            switch (index)
            {
                case 1:
							// Treats a NULL ATIVO as active and sorts by name.
							busca.fCommandText = @" Select USUARIO, LOGIN, NOME
															from GER_USUARIO
														 where ((ATIVO is null)
														 or  (ATIVO = 'S'))
														 order by NOME ";
                    break;

                case 2:
                    // coalesce gives the same row set as case 1, but no ORDER BY is applied.
                    busca.fCommandText = @" select USUARIO, LOGIN, NOME 
                                                   from GER_USUARIO 
                                                  where coalesce(ATIVO, 'S') = 'S' ";
                    break;

                case 3:
                    // DISTINCT collapses repeated users, since one user can have several seller
                    // rows in the same company. filtro.Empresa is written into the text.
                    busca.fCommandText = $@" select DISTINCT USU.USUARIO, USU.LOGIN, USU.NOME from FAT_VENDEDOR FVD
                                                 inner join GER_USUARIO USU on FVD.USUARIO = USU.USUARIO
                                                 where FVD.EMPRESA = {filtro.Empresa}
                                                  and USU.ATIVO = 'S'
                                                  ORDER BY USU.NOME ";
                    break;
                case 4://RETORNA TODOS USUÁRIOS ATIVOS
                    busca.Colunas = new[] { "Cod.", "Nome Usuário" };

                    busca.fCommandText = @" select USUARIO,NOME from GER_USUARIO where ATIVO IS NULL or ATIVO = 'S' ";
                    break;
                    case 5://Consulta login
                        // The base active-user query is kept, and only the description field
                        // switches to Login.
                        busca.fCampoDescricao = "Login";
                        break;
            }
            busca.execute();

            return busca;
        }

        public SelRegistro SelRegistroVendedorEmpresaRevenda(SelRegistroVendedorRegistroVisitaModel filtro, bool multiplaEscolha = false)
        {
            // When no EmpresaRevenda list is given, the single pair is formatted as
            // "empresa.revenda". For example, company 1 and dealership 2 give "1.2", so the same
            // clause builder handles both cases.
            SqlEmpresaRevendaResult sqlEmpresaRevendaResult = !filtro.EmpresaRevenda.IsNullOrEmpty() ?
                     CNPUtils.GetSqlInClauseEmpresaRevenda(filtro.EmpresaRevenda, "FVE.EMPRESA", "FVE.REVENDA", filtro)
                   : CNPUtils.GetSqlInClauseEmpresaRevenda($"{filtro.Empresa}.{filtro.Revenda}",
                                                                        "FVE.EMPRESA",
                                                                       "FVE.REVENDA", filtro);

            // The clause starts with "and" because it is appended after the ATIVO test. Its
            // parameters travel separately in sqlEmpresaRevendaResult.Parameter.
            string clausula = $" and {sqlEmpresaRevendaResult.Command} ";


            // The key column is the seller code, not the user code, even though the caption speaks
            // of users. The whole selector is built, run and returned in one statement.
            var busca = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Vendedor",
                fCampoDescricao = "Nome Vendedor",
                fCaption = "Seleção de usuários",
                Colunas = new[] { "Vendedor", "Nome Vendedor", "Usuário", "Nome Usuário" },
                Parameters = sqlEmpresaRevendaResult.Parameter,
                fCommandText = $@" Select FVE.VENDEDOR, FVE.NOME, USU.USUARIO, USU.LOGIN
                             from GER_USUARIO USU 
                            inner join FAT_VENDEDOR FVE on (USU.USUARIO = FVE.USUARIO) 
                            where (USU.ATIVO IS NULL or USU.ATIVO = 'S') 
                              {clausula}
                            order by FVE.VENDEDOR ",
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = filtro.Selecionados
            }; busca.execute(); return busca;
        }

        /// <summary>
        /// This overload builds the list in memory from ObterListaVendedorEmpresaRevenda instead of
        /// giving the selector SQL.
        /// </summary>
        public SelRegistroListaFixa<GerUsuarioBuscaVendedorModel> SelRegistroVendedorEmpresaRevenda(GerUsuarioSelRegistroBuscaVendedorModel pFiltro)
        {
            var busca = new SelRegistroListaFixa<GerUsuarioBuscaVendedorModel>
            {
                fIndice = 0,
                fChaveTipoString = false,
                fCaption = "Seleção de vendedores",
                fCampoChave = "Usuário",
                Colunas = new[] { "Usuário", "Nome" },
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            // SelecionarEmpresaRevendaPadrao switches the restriction between the user's default
            // dealership and any seller row in the requested dealerships.
            var dados = ObterListaVendedorEmpresaRevenda(pFiltro.Empresa, pFiltro.Revenda, pFiltro.SelecionarEmpresaRevendaPadrao, pFiltro.EmpresaRevenda);

            // These property names are paired in order with the Colunas headers "Usuário" and
            // "Nome".
            var param = new List<string>{ "Usuario", "Nome" };

            // busca is both the receiver and an argument, so the returned selector is this
            // configured instance filled with the rows.
            return busca.SelRegistroDadosMocados(dados, param, busca);
        }

        /// <summary>
        /// Lists sellers of one company and dealership that have a CENTRAL_TELEFONICA value. The
        /// key returned is the seller code.
        /// </summary>
        public SelRegistro SelRegistroVendedoresSemBloquearRamal(SelRegistroVendedoresSemRamalRequest filtro)
        {
            var busca = new SelRegistro();
            busca.fChaveTipoString = false;
            busca.fCampoChave = "Cód.";
            busca.fCampoDescricao = "Cód.";
            busca.fCaption = "Seleção de usuários";
            busca.Colunas = new[] { "Cod.", "Nome" };
            // Empresa and Revenda are interpolated into the text, not bound, and only rows with a
            // non-null phone central are kept.
            busca.fCommandText = $@" Select FVE.VENDEDOR, FVE.NOME 
                             from GER_USUARIO GUS 
                            inner join FAT_VENDEDOR FVE on (GUS.USUARIO = FVE.USUARIO) 
                            where FVE.EMPRESA = {filtro.Empresa}
                              and FVE.REVENDA =  {filtro.Revenda}
                              and FVE.CENTRAL_TELEFONICA is not null 
                              and (GUS.ATIVO IS NULL or GUS.ATIVO = 'S') 
                            order by NOME ";
            busca.fIndice = 0;
            busca.fMultiplaEscolha = filtro.MultiplaEscolha;
            busca.fSelecionados = filtro.Selecionados;
            // execute follows the property assignments above, which have the same effect as an
            // object initializer.
            busca.execute();

            return busca;
        }

        /// <summary>
        /// Selects active users who are sellers in one company and dealership, optionally narrowed
        /// to a comma-separated list of departments.
        /// </summary>
        public SelRegistro SelRegistroUsuarioVendedor(SelRegistroUsuarioVendedorModel pFiltro, bool mutiplaEscolha = false)
        {
            string departamento = "";            
            List<int> idDepartamento = null;
            
            // With no department list, both the clause and the parameter stay empty, and the
            // statement never references :departamento.
            if (!pFiltro.Departamento.IsNullOrEmpty())
            {
                departamento = " AND FVE.DEPARTAMENTO IN :departamento ";
                
                // Each comma-separated item is parsed as an int. For example, "3,7" gives [3, 7],
                // while an empty item as in "3,,7" makes int.Parse throw a FormatException before
                // any query runs.
                idDepartamento = pFiltro.Departamento.Split(',').Select(item => int.Parse(item))
                                                                 .ToList();
            }

            var busca = new SelRegistro
            {
                fChaveTipoString = false,
                fCaption = "Seleção do Usuário",
                fCampoChave = "Usuário",
                fCampoDescricao = "Nome",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new[] { "Usuário", "Nome" },
                Parameters = new
                {
                    empresa = pFiltro.Empresa,
                    revenda = pFiltro.Revenda,
                    departamento = idDepartamento
                },
                fCommandText = $@" SELECT GUS.USUARIO, GUS.NOME 
                                           FROM GER_USUARIO GUS
                                           INNER JOIN FAT_VENDEDOR FVE ON (GUS.USUARIO = FVE.USUARIO)    
                                           WHERE FVE.EMPRESA = :empresa
                                             AND FVE.REVENDA = :revenda
                                             AND GUS.ATIVO = 'S'
                                             {departamento}
                                           ORDER BY GUS.USUARIO ",
                fIndice = 0,
                fMultiplaEscolha = mutiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            
            busca.execute();

            return busca;
        }

        /// <summary>
        /// Multi-choice list of active users, opened with the users already stored in
        /// OFI_PARAMETRO_IND for the company and dealership marked.
        /// </summary>
        public SelRegistro SelRegistroSelecaoUsuario(OfiIndustrializacaoParametrosModel pFiltro)
        {
            var busca = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.",
                fCaption = "Seleção de usuários",
                Colunas = new[] { "Cód.", "Login", "Nome" },
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = " select USUARIO, LOGIN, NOME \n" +
                               "                                     from GER_USUARIO \n" +
                               "                                   where ATIVO = 'S' ",
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = DbContext.ExecuteScalar<string>("Select GER_USUARIO_MSG from OFI_PARAMETRO_IND where EMPRESA = :Empresa and REVENDA = :Revenda", pFiltro)
            };

            busca.execute();

            return busca;
        }

        /// <summary>
        /// Lists every user with a non-negative code, active or not, ordered by name but keyed by
        /// code.
        /// </summary>
        public SelRegistro SelListaGerUsuarioLogin(string selecionados)
        {
            var busca = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Usu.",
                fCaption = "Seleção de usuários",
                Colunas = new[] { "Usu.", "Login" },
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = @"SELECT 
					USUARIO Usuario, LOGIN Login
					FROM GER_USUARIO 
					where USUARIO >= 0 order by NOME ",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = selecionados
            };
                        
            busca.execute();

            return busca;
        }

        /// <summary>
        /// Active users, with NULL ATIVO counted as active. filtrarPorVendedor adds a subquery that
        /// requires a seller row in a department identified as 'V'.
        /// </summary>
        public SelRegistro SelRegistroUsuarioAtivo(BuscaSelRegistro filtro, bool multiplaEscolha = false, bool filtrarPorVendedor = false)
        {
            // The clause starts with "and" so it can follow the ATIVO test directly. Without the
            // flag an empty string is inserted instead.
            var clausulaVendedor = @" and USUARIO in (select USUARIO
                                                                from FAT_VENDEDOR FV,
                                                                     GER_DEPARTAMENTO GD
                                                               where FV.USUARIO = USUARIO
                                                                 and GD.EMPRESA = FV.EMPRESA
                                                                 and GD.REVENDA = FV.REVENDA
                                                                 and GD.DEPARTAMENTO  = FV.DEPARTAMENTO
                                                                 and GD.IDENTIFICACAO = 'V'
                                                             ) ";

            var busca = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoChave = "Usuário",
                fCaption = "Selecione os Usuários",
                Colunas = new[] { "Usuário", "Nome" },
                fCommandText = $@" select  USUARIO,
                                           NOME 
                                     from  GER_USUARIO
                                    where (ATIVO = 'S' or ATIVO is null)
                                    {(filtrarPorVendedor ? clausulaVendedor : "")}
                                 order by  USUARIO ",
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = filtro.Selecionados
            };

            busca.execute();

            return busca;
        }

        /// <summary>
        /// Approver picker: active users holding function 848, minus user 0 and the requesting
        /// user.
        /// </summary>
        public SelRegistro SelRegistroUsuarioAprovador(SelRegistroUsuarioAprovadorRequest filtro)
        {
            var busca = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.",
                fCampoDescricao = "Descrição",
                Colunas = new[] { "Cod.", "Descrição" },
                fCommandText = @"select GU.USUARIO, GU.LOGIN 
						   from GER_USUARIO GU 
						  inner join GER_FUNCAO_USUARIO GFU on (GU.USUARIO = GFU.USUARIO) 
						  where GFU.FUNCAO = 848 
						    and GU.USUARIO not in (0, :UsuarioSolicitante) 
						    and GU.ATIVO = 'S'
						  order by GU.USUARIO ",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = filtro.Selecionados,
                Parameters = filtro
            };

            busca.execute();

            return busca;
        }

        /// <summary>
        /// Returns active users who are sellers in a department identified as 'V', further
        /// restricted by company and dealership. padrao chooses which restriction, and
        /// sPfEmpresaRevenda can widen it to several pairs.
        /// </summary>
        public List<GerUsuarioBuscaVendedorModel> ObterListaVendedorEmpresaRevenda(int empresa, int revenda, bool padrao, string sPfEmpresaRevenda)
        {       
            string sql = @"SELECT
								USUARIO Usuario,
								NOME Nome
								FROM
									GER_USUARIO
								WHERE
									ATIVO = 'S'
									AND USUARIO IN (
									SELECT
										USUARIO
									FROM
										FAT_VENDEDOR FV,
											GER_DEPARTAMENTO GD
									WHERE
										FV.USUARIO = USUARIO
										AND GD.EMPRESA = FV.EMPRESA
										AND GD.REVENDA = FV.REVENDA
										AND GD.DEPARTAMENTO = FV.DEPARTAMENTO
										AND GD.IDENTIFICACAO = 'V'
										)";
            
            // The same expandable object is handed to the IN-clause builder and later used as the
            // query parameters, so anything the builder adds reaches the query.
            var funcServiceInfo = CNPUtils.GetExpandibleObject(new { empresa, revenda });

            // An empty list falls back to binding the single pair. Otherwise the builder's command
            // text is used in its place.
            string empresaRevenda = string.IsNullOrEmpty(sPfEmpresaRevenda) ?
                               " EMPRESA = :Empresa AND REVENDA = :Revenda"
                             : $"{CNPUtils.GetSqlInClauseEmpresaRevenda(sPfEmpresaRevenda, "EMPRESA", "REVENDA", funcServiceInfo).Command}";

            // With padrao, the dealership test runs against the user's default GER_USUARIO_REVENDA
            // row. Without it, any FAT_VENDEDOR row in the dealership qualifies.
            if(padrao)
                sql += @"	AND USUARIO IN (
										SELECT USUARIO
										FROM GER_USUARIO_REVENDA
										WHERE 
											PADRAO = 'S'
											AND " + empresaRevenda + ")";
            else
                        sql += @"	AND USUARIO IN (
										SELECT USUARIO
										FROM FAT_VENDEDOR
										WHERE  " + empresaRevenda +")";
            
            // ORDER BY is appended last, after whichever subquery was added, so the clauses stay
            // in valid order.
            sql += " ORDER BY NOME"; 
            
            return DbContext.ObterLista<GerUsuarioBuscaVendedorModel>(sql, funcServiceInfo, null, true);
        }

        /// <summary>
        /// Reads one named column for a user. The column name has to be spliced into the SQL text,
        /// which is why it is checked first.
        /// </summary>
        public T ObterCampo<T>(int usuario, string field, IDbTransaction transaction = null)
        {
            // The name must start with a letter or underscore and contain only letters, digits and
            // underscores. "nome" passes and is uppercased to NOME, while "NOME, SENHA" or "1X"
            // throws ArgumentException.
            if (!Regex.IsMatch(field, @"^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new ArgumentException("Campo inválido.", nameof(field));

            var sql = $@"   SELECT
                                        {field.ToUpper()}
                                    FROM
                                        GER_USUARIO
                                    WHERE
                                        USUARIO = :Usuario";

            // ObterScalar converts the single value to T, so T must fit the column's type.
            return DbContext.ObterScalar<T>(sql, new { Usuario = usuario }, transaction);
        }

        /// <summary>
        /// usaAtivo true lists active users ordered by code. false lists every non-negative code,
        /// inactive ones included, ordered by name.
        /// </summary>
        public SelRegistro SelRegistroUsuario(bool usaAtivo = true)
        {
            var sql = $@"   SELECT USUARIO,
                                     NOME
                                FROM GER_USUARIO ";

            if (usaAtivo)
            {
                sql += $@" WHERE ATIVO = 'S'
                            ORDER BY USUARIO ";
            }
            else
            {
                sql += " where USUARIO >= 0 ORDER BY NOME";
            }

            // No fSelecionados is set, so nothing is preselected in this selector.
            SelRegistro selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCaption = "Selecione um Registro",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new[] { "Código", "Usuário" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fCampoDescricao = "Usuário"
            };
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Lists users linked to an external seller row. There is no ATIVO condition, so inactive
        /// users with such a row appear too.
        /// </summary>
        public SelRegistro SelRegistroUsuarioVendedorExterno(BuscaSelRegistro filtro, bool multiplaEscolha = false)
        {
            var busca = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoChave = "Usuário",
                fCaption = "Selecione os Usuários",
                Colunas = new[] { "Usuário", "Nome" },
                fCommandText = @"select GUS.USUARIO, GUS.NOME
                      from GER_USUARIO GUS, FAT_VENDEDOR FVE
                     where FVE.USUARIO = GUS.USUARIO
                       and FVE.EXTERNO = 'S' ",
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = filtro.Selecionados
            };

            // execute runs the query with the options above, and the filled selector is returned
            // to the caller.
            busca.execute();

            return busca;
        }
        #endregion
    }
}
