/*
 * Defines the column-by-column shape of a user row and two shapes built on it for updates.
 * GerUsuarioBcoDadosModel extends GerUsuarioBaseModel and tags each property with a column name.
 * Some properties also carry length, range or Required limits that a DataAnnotations validator
 * checks. GerUsuarioUpdateModel is built from two records: it copies Usuario and each property
 * declared in GerUsuarioBcoDadosModel from the new-data record, and takes only Usuario from the
 * identifying record into OriginalUsuario. GerUsuarioEstruturaUpdateModel holds those two records
 * side by side, typed to match that constructor's two parameters in order.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using MelveLin.Utils.Enums;
    using MelveLin.Utils.Attributes;



    #region Usuario BcoDados
    /// <summary>
    /// Properties use nullable types where a value may be absent, so a missing value is held as
    /// null rather than 0 or '\0'. The attributes enforce nothing on assignment: Required,
    /// MaxLength and Range only take effect when a DataAnnotations validator or model binding
    /// checks the object. Column sets the column name for any mapper that reads it, so renaming a
    /// property leaves its column name unchanged.
    /// </summary>
    public class GerUsuarioBcoDadosModel : GerUsuarioBaseModel
    {
        [Column("GERENTE")]
        public int? Gerente { get; set; }

        /// <summary>
        /// Required rejects null, an empty string and, by default, a whitespace-only string;
        /// MaxLength counts characters, so a 15-character login passes and a 16-character one
        /// fails.
        /// </summary>
        [Required]
        [MaxLength(15)]
        [Column("LOGIN")]
        public string Login { get; set; }

        /// <summary>
        /// Without Required, null and empty both pass; only text longer than 40 characters fails.
        /// </summary>
        [MaxLength(40)]
        [Column("NOME")]
        public string Nome { get; set; }

        /// <summary>
        /// Same limits as Login: non-empty and at most 15 characters.
        /// </summary>
        [Required]
        [MaxLength(15)]
        [Column("SENHA")]
        public string Senha { get; set; }

        /// <summary>
        /// Required plus MaxLength(2) accepts one or two characters: an empty string fails Required
        /// and three characters fail MaxLength.
        /// </summary>
        [Required]
        [MaxLength(2)]
        [Column("STATUS")]
        public string Status { get; set; }

        /// <summary>
        /// Range is inclusive, so 0 and 99 pass while -1 and 100 fail with this message. As an int
        /// this property can never be null, so Required is always met and an unset value arrives as
        /// 0, which Range accepts.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("INTERVALO_MSG")]
        public int IntervaloMsg { get; set; }

        [Column("GRUPO")]
        public int? Grupo { get; set; }

        /// <summary>
        /// Only length is checked; no e-mail format attribute is applied, so any text up to 50
        /// characters passes.
        /// </summary>
        [MaxLength(50)]
        [Column("EMAIL")]
        public string Email { get; set; }

        [MaxLength(15)]
        [Column("IP")]
        public string Ip { get; set; }

        /// <summary>
        /// Required on a non-nullable double is always met, and no Range bounds the value, so
        /// negative or very large numbers pass validation.
        /// </summary>
        [Required]
        [Column("PCTDESC_PERMITIDO")]
        public double PctdescPermitido { get; set; }

        /// <summary>
        /// Nullable, unlike PctdescPermitido, so it may be left without a value.
        /// </summary>
        [Column("PCTDESC_PERMITIDO_MO")]
        public double? PctdescPermitidoMo { get; set; }

        /// <summary>
        /// Like the other char? flags below, this holds one character or null; which characters are
        /// meaningful is not fixed by this type, and no attribute limits them.
        /// </summary>
        [Column("ATIVO")]
        public char? Ativo { get; set; }

        [Column("TEMPO_MAXIMO")]
        public int? TempoMaximo { get; set; }

        /// <summary>
        /// decimal holds base-ten amounts exactly, so 0.1 stays 0.1, whereas the double fields in
        /// this class may round such values.
        /// </summary>
        [Column("LIMITE_CREDITO")]
        public decimal? LimiteCredito { get; set; }

        /// <summary>
        /// Stored as text, so unlike the long Telefone it keeps leading zeros and separators, up to
        /// 40 characters.
        /// </summary>
        [MaxLength(40)]
        [Column("RAMAL_TELEFONICO")]
        public string RamalTelefonico { get; set; }

        /// <summary>
        /// Numeric, so a leading zero in the source value is not kept; 007 is held as 7.
        /// </summary>
        [Column("CODIGO_FUNCIONAL")]
        public long? CodigoFuncional { get; set; }

        [Column("QUAL_VLR_DEFAULT")]
        public char? QualVlrDefault { get; set; }

        [Column("POLITICA_VENDAPC")]
        public char? PoliticaVendapc { get; set; }

        [Column("HABILITAR_CONTROLE_VEICULO")]
        public char? HabilitarControleVeiculo { get; set; }

        [Column("HABILITAR_GERACAO_AGENDA")]
        public char? HabilitarGeracaoAgenda { get; set; }

        [Column("MOSTRAR_SEGURO_FINANC")]
        public char? MostrarSeguroFinanc { get; set; }

        [Column("HABILITAR_SELECAO_USUARIO")]
        public char? HabilitarSelecaoUsuario { get; set; }

        [Column("MOSTRAR_TELEFONE")]
        public char? MostrarTelefone { get; set; }

        [Column("MOSTRAR_CAMPANHA")]
        public char? MostrarCampanha { get; set; }

        [Column("TIPO_BARRA_OPCAO")]
        public int? TipoBarraOpcao { get; set; }

        [Column("TIPO_TELA_MANUTENCAO")]
        public char? TipoTelaManutencao { get; set; }

        [Column("HABILITAR_CONTATO_CLIENTE")]
        public char? HabilitarContatoCliente { get; set; }

        [Column("HABILITAR_MELHOR_TELEFONE")]
        public char? HabilitarMelhorTelefone { get; set; }

        [Column("HABILITAR_INFO_PROVIDENCIA")]
        public char? HabilitarInfoProvidencia { get; set; }

        [Column("HABILITAR_INFO_INTERESSE")]
        public char? HabilitarInfoInteresse { get; set; }

        [Column("HABILITAR_INFO_VEICULO")]
        public char? HabilitarInfoVeiculo { get; set; }

        [Column("HABILITAR_VEI_APRESENTADO")]
        public char? HabilitarVeiApresentado { get; set; }

        [Column("HABILITAR_DEPARTAMENTO")]
        public char? HabilitarDepartamento { get; set; }

        [Column("HABILITAR_VEI_INTERESSE")]
        public char? HabilitarVeiInteresse { get; set; }

        [Column("HABILITAR_INFO_ADICIONAL")]
        public char? HabilitarInfoAdicional { get; set; }

        [Column("HABILITAR_RECLAMACAO")]
        public char? HabilitarReclamacao { get; set; }

        [Column("HABILITAR_INTERESSE")]
        public char? HabilitarInteresse { get; set; }

        [Column("HABILITAR_VLR_NEGOCIACAO")]
        public char? HabilitarVlrNegociacao { get; set; }

        [Column("HABILITAR_TIPO_ATENDIMENTO")]
        public char? HabilitarTipoAtendimento { get; set; }

        [Column("REGISTRAR_RESULTADO_VENDA")]
        public char? RegistrarResultadoVenda { get; set; }

        [Column("REGISTRAR_ENTREGA_TECNICA")]
        public char? RegistrarEntregaTecnica { get; set; }

        [Column("REGISTRAR_VENDA_PERDIDA")]
        public char? RegistrarVendaPerdida { get; set; }

        [Column("HABILITAR_PJ_PROSPECT")]
        public char? HabilitarPjProspect { get; set; }

        [Column("TIPO_MANUTENCAO_CONTATO")]
        public int? TipoManutencaoContato { get; set; }

        [Column("REGISTRAR_CONCORRENTE")]
        public char? RegistrarConcorrente { get; set; }

        [Column("MOSTRAR_INFO_VEICULO")]
        public char? MostrarInfoVeiculo { get; set; }

        [Column("MOSTRAR_MSG_CHAVE")]
        public char? MostrarMsgChave { get; set; }

        [Column("HABILITAR_AGENDA_TIPO_FROTA")]
        public char? HabilitarAgendaTipoFrota { get; set; }

        [Column("QTD_VISITAS_DIA")]
        public int? QtdVisitasDia { get; set; }

        [Column("CLIENTE")]
        public int? Cliente { get; set; }

        [Column("VAL_DESPESA_PERMITIDO")]
        public decimal? ValDespesaPermitido { get; set; }

        [Column("APROVAR_DESPESA_OUTRA_REVENDA")]
        public char? AprovarDespesaOutraRevenda { get; set; }

        /// <summary>
        /// A plain DateTime carries no offset; whether it holds local or UTC time is set by whoever
        /// fills it.
        /// </summary>
        [Column("DTA_ULT_TROCA_SENHA")]
        public DateTime? DtaUltTrocaSenha { get; set; }

        [Column("ABRIR_REGISTRO_VISITA")]
        public char? AbrirRegistroVisita { get; set; }

        [Column("MOSTRAR_INFO_VEICULO_PLAC")]
        public char? MostrarInfoVeiculoPlac { get; set; }

        /// <summary>
        /// Held as a long, so leading zeros are dropped and a caller needing fixed-width text must
        /// pad it back.
        /// </summary>
        [Column("CPF")]
        public long? Cpf { get; set; }

        [Column("CARGO")]
        public int? Cargo { get; set; }

        [Column("ENVIADO_H3S")]
        public char? EnviadoH3s { get; set; }

        [Column("NIVEL")]
        public int? Nivel { get; set; }

        [Column("HABILITAR_INFO_CONCORRENTE")]
        public char? HabilitarInfoConcorrente { get; set; }

        [Column("TIPO_CONTATO_PADRAO")]
        public char? TipoContatoPadrao { get; set; }

        [Column("HABILITAR_CONTATO_PADRAO")]
        public char? HabilitarContatoPadrao { get; set; }

        /// <summary>
        /// Only the 20-character limit is checked here.
        /// </summary>
        [MaxLength(20)]
        [Column("NFE_SERVICO_SENHA_ACESSO")]
        public string NfeServicoSenhaAcesso { get; set; }

        /// <summary>
        /// MaxLength(-1) is the attribute's no-limit value, so an array of any length passes; on a
        /// byte[] MaxLength counts elements rather than characters.
        /// </summary>
        [MaxLength(-1)]
        [Column("ASSINATURA")]
        public byte[] Assinatura { get; set; }

        [MaxLength(20)]
        [Column("USUARIO_REDE")]
        public string UsuarioRede { get; set; }

        [Column("REGISTRAR_NEGOCIACAO")]
        public char? RegistrarNegociacao { get; set; }

        [Column("TIPO_CONSULTA_FI")]
        public char? TipoConsultaFi { get; set; }

        [Column("REGISTRAR_CONTATO_PALM")]
        public char? RegistrarContatoPalm { get; set; }

        [Column("REGISTRAR_CAMPO_OBRIGATORIO")]
        public char? RegistrarCampoObrigatorio { get; set; }

        [Column("ENVIA_CORREIO_MKT_PERSEGUICAO")]
        public char? EnviaCorreioMktPerseguicao { get; set; }

        /// <summary>
        /// One string of up to 400 characters; any list packed into it has a format this type does
        /// not check.
        /// </summary>
        [MaxLength(400)]
        [Column("TIMES_VENDAS")]
        public string TimesVendas { get; set; }

        [Column("RECEBE_ACAO_CORRETIVA")]
        public char? RecebeAcaoCorretiva { get; set; }

        [Column("DTA_ADMISSAO")]
        public DateTime? DtaAdmissao { get; set; }

        [Column("VAL_MAX_APROVACAO_OS_PERMITIDO")]
        public decimal? ValMaxAprovacaoOsPermitido { get; set; }

        [MaxLength(30)]
        [Column("SKIN")]
        public string Skin { get; set; }

        [Column("UTILIZAR_SESSAO_UNICA")]
        public char? UtilizarSessaoUnica { get; set; }

        [Column("MARCA_ATEND_EXTERNO")]
        public char? MarcaAtendExterno { get; set; }

        [Column("PCTDESC_PERMITIDO_FRANQUIA")]
        public double? PctdescPermitidoFranquia { get; set; }

        [MaxLength(100)]
        [Column("USUARIO_VIDA")]
        public string UsuarioVida { get; set; }

        [MaxLength(100)]
        [Column("SENHA_VIDA")]
        public string SenhaVida { get; set; }

        /// <summary>
        /// Nothing in this class ties this date to Ativo or Bloqueado; each is set on its own.
        /// </summary>
        [Column("DTA_INATIVACAO")]
        public DateTime? DtaInativacao { get; set; }

        [Column("TIPO_TELA_SOLICITACAO")]
        public char? TipoTelaSolicitacao { get; set; }

        [Column("TIPO_TELA_AUTORIZACAO")]
        public char? TipoTelaAutorizacao { get; set; }

        [Column("BLOQUEADO")]
        public char? Bloqueado { get; set; }

        /// <summary>
        /// Same 15-character limit as Ip.
        /// </summary>
        [MaxLength(15)]
        [Column("IP_BLOQUEIO")]
        public string IpBloqueio { get; set; }

        /// <summary>
        /// This date and the count below are separate fields; this class neither keeps them in step
        /// nor resets the count.
        /// </summary>
        [Column("DTA_DIGITACAO_SENHA_ERRADA")]
        public DateTime? DtaDigitacaoSenhaErrada { get; set; }

        [Column("NRO_DIGITACAO_SENHA_ERRADA")]
        public int? NroDigitacaoSenhaErrada { get; set; }

        [Column("ALTERA_SENHA_PRIMEIRO_ACESSO")]
        public char? AlteraSenhaPrimeiroAcesso { get; set; }

        [Column("DTA_ALTERACAO")]
        public DateTime? DtaAlteracao { get; set; }

        /// <summary>
        /// Up to 100 characters; the generation and expiration dates that follow are separate
        /// nullable fields, and nothing here checks that expiration comes after generation.
        /// </summary>
        [MaxLength(100)]
        [Column("TOKEN_UCAR_SELROZO")]
        public string TokenUcarSelrozo { get; set; }

        [Column("DTA_GERACAO_TOKEN_UCAR")]
        public DateTime? DtaGeracaoTokenUcar { get; set; }

        [Column("DTA_EXPIRACAO_TOKEN_UCAR")]
        public DateTime? DtaExpiracaoTokenUcar { get; set; }

        /// <summary>
        /// At 2000 characters this is the largest text limit in the class.
        /// </summary>
        [MaxLength(2000)]
        [Column("TRANSACOES_EMITIR_NOTA")]
        public string TransacoesEmitirNota { get; set; }

        /// <summary>
        /// Not Required, so null or empty pass; a four-character value fails.
        /// </summary>
        [MaxLength(3)]
        [Column("SIGLA_USUARIO")]
        public string SiglaUsuario { get; set; }

        [MaxLength(200)]
        [Column("CATEGORIAS_LIBERADAS")]
        public string CategoriasLiberadas { get; set; }

        [Column("PCTDESCPLUS_PERMITIDO")]
        public double? PctdescplusPermitido { get; set; }

        /// <summary>
        /// Ddd and Telefone are separate numbers, so leading zeros are lost in both and joining
        /// them into one text form is left to the caller.
        /// </summary>
        [Column("DDD")]
        public int? Ddd { get; set; }

        [Column("TELEFONE")]
        public long? Telefone { get; set; }
        #endregion Usuario BcoDados


    }

    /// <summary>
    /// Declaring the two-argument constructor removes the implicit parameterless one, so new
    /// GerUsuarioUpdateModel() does not compile and every instance is built by copying.
    /// </summary>
    public class GerUsuarioUpdateModel : GerUsuarioBcoDadosModel
    {
        /// <summary>
        /// Carries the Usuario of the identifying record apart from Usuario, so old and new values
        /// travel together: with an original of 12 and a new value of 15, OriginalUsuario is 12 and
        /// Usuario is 15.
        /// </summary>
        public int OriginalUsuario { get; set; }


        /// <summary>
        /// Reads registroOriginal first, so a null registroOriginal throws NullReferenceException
        /// before any property is set, and a null registroBase throws on the next statement with
        /// only OriginalUsuario assigned.
        /// </summary>
        public GerUsuarioUpdateModel(GerUsuarioBcoDadosModel registroBase, GerUsuarioBaseModel registroOriginal)
        {
            OriginalUsuario = registroOriginal.Usuario;

            // Usuario is the only inherited GerUsuarioBaseModel property assigned here; any other
            // base property keeps whatever the base constructor leaves in it.
            Usuario = registroBase.Usuario;
            // From here each property declared in GerUsuarioBcoDadosModel is copied once, in
            // declaration order; a column property added there stays at its default in this object
            // until a matching line is added.
            Gerente = registroBase.Gerente;
            Login = registroBase.Login;
            Nome = registroBase.Nome;
            Senha = registroBase.Senha;
            Status = registroBase.Status;
            IntervaloMsg = registroBase.IntervaloMsg;
            Grupo = registroBase.Grupo;
            Email = registroBase.Email;
            Ip = registroBase.Ip;
            PctdescPermitido = registroBase.PctdescPermitido;
            PctdescPermitidoMo = registroBase.PctdescPermitidoMo;
            Ativo = registroBase.Ativo;
            TempoMaximo = registroBase.TempoMaximo;
            LimiteCredito = registroBase.LimiteCredito;
            RamalTelefonico = registroBase.RamalTelefonico;
            CodigoFuncional = registroBase.CodigoFuncional;
            QualVlrDefault = registroBase.QualVlrDefault;
            PoliticaVendapc = registroBase.PoliticaVendapc;
            HabilitarControleVeiculo = registroBase.HabilitarControleVeiculo;
            HabilitarGeracaoAgenda = registroBase.HabilitarGeracaoAgenda;
            MostrarSeguroFinanc = registroBase.MostrarSeguroFinanc;
            HabilitarSelecaoUsuario = registroBase.HabilitarSelecaoUsuario;
            MostrarTelefone = registroBase.MostrarTelefone;
            MostrarCampanha = registroBase.MostrarCampanha;
            TipoBarraOpcao = registroBase.TipoBarraOpcao;
            TipoTelaManutencao = registroBase.TipoTelaManutencao;
            HabilitarContatoCliente = registroBase.HabilitarContatoCliente;
            HabilitarMelhorTelefone = registroBase.HabilitarMelhorTelefone;
            HabilitarInfoProvidencia = registroBase.HabilitarInfoProvidencia;
            HabilitarInfoInteresse = registroBase.HabilitarInfoInteresse;
            HabilitarInfoVeiculo = registroBase.HabilitarInfoVeiculo;
            HabilitarVeiApresentado = registroBase.HabilitarVeiApresentado;
            HabilitarDepartamento = registroBase.HabilitarDepartamento;
            HabilitarVeiInteresse = registroBase.HabilitarVeiInteresse;
            HabilitarInfoAdicional = registroBase.HabilitarInfoAdicional;
            HabilitarReclamacao = registroBase.HabilitarReclamacao;
            HabilitarInteresse = registroBase.HabilitarInteresse;
            HabilitarVlrNegociacao = registroBase.HabilitarVlrNegociacao;
            HabilitarTipoAtendimento = registroBase.HabilitarTipoAtendimento;
            RegistrarResultadoVenda = registroBase.RegistrarResultadoVenda;
            RegistrarEntregaTecnica = registroBase.RegistrarEntregaTecnica;
            RegistrarVendaPerdida = registroBase.RegistrarVendaPerdida;
            HabilitarPjProspect = registroBase.HabilitarPjProspect;
            TipoManutencaoContato = registroBase.TipoManutencaoContato;
            RegistrarConcorrente = registroBase.RegistrarConcorrente;
            MostrarInfoVeiculo = registroBase.MostrarInfoVeiculo;
            MostrarMsgChave = registroBase.MostrarMsgChave;
            HabilitarAgendaTipoFrota = registroBase.HabilitarAgendaTipoFrota;
            QtdVisitasDia = registroBase.QtdVisitasDia;
            Cliente = registroBase.Cliente;
            ValDespesaPermitido = registroBase.ValDespesaPermitido;
            AprovarDespesaOutraRevenda = registroBase.AprovarDespesaOutraRevenda;
            DtaUltTrocaSenha = registroBase.DtaUltTrocaSenha;
            AbrirRegistroVisita = registroBase.AbrirRegistroVisita;
            MostrarInfoVeiculoPlac = registroBase.MostrarInfoVeiculoPlac;
            Cpf = registroBase.Cpf;
            Cargo = registroBase.Cargo;
            EnviadoH3s = registroBase.EnviadoH3s;
            Nivel = registroBase.Nivel;
            HabilitarInfoConcorrente = registroBase.HabilitarInfoConcorrente;
            TipoContatoPadrao = registroBase.TipoContatoPadrao;
            HabilitarContatoPadrao = registroBase.HabilitarContatoPadrao;
            NfeServicoSenhaAcesso = registroBase.NfeServicoSenhaAcesso;
            // Copies the array reference, not its bytes, so both objects share one array and a
            // change to an element shows through either.
            Assinatura = registroBase.Assinatura;
            UsuarioRede = registroBase.UsuarioRede;
            RegistrarNegociacao = registroBase.RegistrarNegociacao;
            TipoConsultaFi = registroBase.TipoConsultaFi;
            RegistrarContatoPalm = registroBase.RegistrarContatoPalm;
            RegistrarCampoObrigatorio = registroBase.RegistrarCampoObrigatorio;
            EnviaCorreioMktPerseguicao = registroBase.EnviaCorreioMktPerseguicao;
            TimesVendas = registroBase.TimesVendas;
            RecebeAcaoCorretiva = registroBase.RecebeAcaoCorretiva;
            DtaAdmissao = registroBase.DtaAdmissao;
            ValMaxAprovacaoOsPermitido = registroBase.ValMaxAprovacaoOsPermitido;
            Skin = registroBase.Skin;
            UtilizarSessaoUnica = registroBase.UtilizarSessaoUnica;
            MarcaAtendExterno = registroBase.MarcaAtendExterno;
            PctdescPermitidoFranquia = registroBase.PctdescPermitidoFranquia;
            UsuarioVida = registroBase.UsuarioVida;
            SenhaVida = registroBase.SenhaVida;
            DtaInativacao = registroBase.DtaInativacao;
            TipoTelaSolicitacao = registroBase.TipoTelaSolicitacao;
            TipoTelaAutorizacao = registroBase.TipoTelaAutorizacao;
            Bloqueado = registroBase.Bloqueado;
            IpBloqueio = registroBase.IpBloqueio;
            DtaDigitacaoSenhaErrada = registroBase.DtaDigitacaoSenhaErrada;
            NroDigitacaoSenhaErrada = registroBase.NroDigitacaoSenhaErrada;
            AlteraSenhaPrimeiroAcesso = registroBase.AlteraSenhaPrimeiroAcesso;
            DtaAlteracao = registroBase.DtaAlteracao;
            TokenUcarSelrozo = registroBase.TokenUcarSelrozo;
            DtaGeracaoTokenUcar = registroBase.DtaGeracaoTokenUcar;
            DtaExpiracaoTokenUcar = registroBase.DtaExpiracaoTokenUcar;
            TransacoesEmitirNota = registroBase.TransacoesEmitirNota;
            SiglaUsuario = registroBase.SiglaUsuario;
            CategoriasLiberadas = registroBase.CategoriasLiberadas;
            PctdescplusPermitido = registroBase.PctdescplusPermitido;
            Ddd = registroBase.Ddd;
            Telefone = registroBase.Telefone;
        }
    }


    /// <summary>
    /// Both properties are settable and not Required, so either may be null; their types line up
    /// with GerUsuarioUpdateModel's constructor parameters, new data first and identifier second.
    /// </summary>
    public class GerUsuarioEstruturaUpdateModel
    {
        public GerUsuarioBcoDadosModel NovosDadosRegistro { get; set; }
        public GerUsuarioBaseModel IdentificadorRegistro { get; set; }
    }
}
