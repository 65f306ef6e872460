using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Holds only the key. Alone it identifies an interest record; the update structure uses it for
    /// the record as stored.
    /// </summary>
    public class CacInteresseFaaCliBaseModel
    {
        /// <summary>
        /// The upper bound is above int range, so the property is long and Range compares the value
        /// as a double.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage ="Campo pode ter no máximo de 10 digitos")]
        [Column("INTERESSE")]
        public long Interesse { get; set; }
    }

    /// <summary>
    /// One row of customer interest. Column gives the table column of each property; later
    /// properties without Column have no explicit mapping.
    /// </summary>
    public class CacInteresseFaaCliModel : CacInteresseFaaCliBaseModel
    {
        /// <example>Empresa deve ter: min=1 max=999999</example> 
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <example>Revenda deve ter: min=1 max=99</example> 
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <example>Contato deve ter: min=1,len=10 e relacionar com alguma CONT_CONTATO.CONTATO e respeitar empresa e revenda</example> 
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }

        /// <example>Modelo deve ter: min=1,len=20</example> 
        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }

        /// <example>QtdPretendida deve ter: min=1 max=9999</example> 
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("QTD_PRETENDIDA")]
        public int QtdPretendida { get; set; }

        /// <example>PossibilidadeFechar deve ter: min=1 max=999 e deve estar na tabela CAC_POSSIBILIDADE_COMPRA</example> 
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("POSSIBILIDADE_FECHAR")]
        public int PossibilidadeFechar { get; set; }

        /// <example>PretendidoNu deve ter os valores: N OU U</example> 
        [Required]
        [Column("PRETENDIDO_NU")]
        public char PretendidoNu { get; set; }

        /// <example>PlacaVeiCliente deve ter: maxLength=7</example> 
        [MaxLength(7)]
        [Column("PLACA_VEI_CLIENTE")]
        public string PlacaVeiCliente { get; set; }

        /// <example>PlacaVeiInteresse deve ter: maxLength=7</example> 
        [MaxLength(7)]
        [Column("PLACA_VEI_INTERESSE")]
        public string PlacaVeiInteresse { get; set; }

        /// <example>Chassi deve ter: maxLength=17</example> 
        [MaxLength(17)]
        [Column("CHASSI")]
        public string Chassi { get; set; }

        /// <example>Avaliacao deve estar na tabela CAC_AVALIACAO</example> 
        [Column("AVALIACAO")]
        public int? Avaliacao { get; set; }

        /// <example>Ano deve ter: range:0-9999</example> 
        [Column("ANO")]
        public int? Ano { get; set; }

        /// <example>Cor deve ter: maxLength=10</example> 
        [MaxLength(10)]
        [Column("COR")]
        public string Cor { get; set; }

        /// <example>Combustivel deve ter os valores: G OU D</example> 
        [Column("COMBUSTIVEL")]
        public char? Combustivel { get; set; }

        /// <example>ApresentadoNu deve ter os valores: N OU U</example> 
        [Column("APRESENTADO_NU")]
        public char? ApresentadoNu { get; set; }

        /// <example>TesteDriveNu deve ter os valores: N OU U</example> 
        [Column("TESTE_DRIVE_NU")]
        public char? TesteDriveNu { get; set; }

        /// <example>CategoriaInteresse deve ter: maxLength=2</example> 
        [MaxLength(2)]
        [Column("CATEGORIA_INTERESSE")]
        public string CategoriaInteresse { get; set; }

        /// <example>PrazoIntencaoCompra deve ter: maxLength=2</example> 
        [MaxLength(2)]
        [Column("PRAZO_INTENCAO_COMPRA")]
        public string PrazoIntencaoCompra { get; set; }

        /// <example>FormaPagto deve ter os valores: A, F, P, O, C</example> 
        [Column("FORMA_PAGTO")]
        public char? FormaPagto { get; set; }

        /// <example>Pode-se utilizar como data mínima o DateTime.Now (hoje) e máxima 99/99/9999 23:59:59</example> 
        [Column("DTA_TESTE_DRIVE")]
        public DateTime? DtaTesteDrive { get; set; }
        
        /// <example>ModeloTesteDrive deve ter: maxLength=20</example> 
        [MaxLength(20)]
        [Column("MODELO_TESTE_DRIVE")]
        public string ModeloTesteDrive { get; set; }

        /// <example>RecebeCatalogo deve ter os valores: S OU N</example> 
        [Column("RECEBE_CATALOGO")]
        public char? RecebeCatalogo { get; set; }

        /// <example>RecebePropostaFinanciamento deve ter os valores: S OU N</example> 
        [Column("RECEBE_PROPOSTA_FINANCIAMENTO")]
        public char? RecebePropostaFinanciamento { get; set; }

        /// <example>PrazoFinancAnterior</example> 
        [Column("PRAZO_FINANC_ANTERIOR")]
        public int? PrazoFinancAnterior { get; set; }

        /// <example>NovoPrazoFinanc</example> 
        [Column("NOVO_PRAZO_FINANC")]
        public int? NovoPrazoFinanc { get; set; }

        /// <example>NovoValorParcelas</example> 
        [Column("NOVO_VALOR_PARCELAS")]
        public double? NovoValorParcelas { get; set; }

        /// <example>NovaTaxaMensal</example> 
        [Column("NOVA_TAXA_MENSAL")]
        public double? NovaTaxaMensal { get; set; }

        /// <example>ValCredPreAprov</example> 
        [Column("VAL_CRED_PRE_APROV")]
        public double? ValCredPreAprov { get; set; }

        /// <example>Pode-se utilizar como data mínima o DateTime.Now (hoje) e máxima 99/99/9999 23:59:59</example> 
        [Column("DTA_FECHAMENTO")]
        public DateTime? DtaFechamento { get; set; }

        /// <example>InteresseSincronizacao</example> 
        [Column("INTERESSE_SINCRONIZACAO")]
        public long? InteresseSincronizacao { get; set; }

        /// <example>Preco</example> 
        [Column("PRECO")]
        public double? Preco { get; set; }

        /// <example>TipoPagto</example> 
        [MaxLength(25)]
        [Column("TIPO_PAGTO")]
        public string TipoPagto { get; set; }

        /// <example>PrazoPagto</example> 
        [MaxLength(25)]
        [Column("PRAZO_PAGTO")]
        public string PrazoPagto { get; set; }

        /// <example>Taxa</example> 
        [Column("TAXA")]
        public double? Taxa { get; set; }

        /// <example>Icms</example> 
        [Column("ICMS")]
        public double? Icms { get; set; }

        /// <example>Faturamento deve ter: MaxLength=35</example> 
        [MaxLength(35)]
        [Column("FATURAMENTO")]
        public string Faturamento { get; set; }

        /// <example>Seguimento deve ter o item da tabela veic_area_interesse</example> 
        [Column("SEGUIMENTO")]
        public int? Seguimento { get; set; }

        /// <example>TipoMoeda deve ter os valores: 1 Ou 2</example> 
        [Column("TIPO_MOEDA")]
        public char? TipoMoeda { get; set; }
        
        /// <example>DtaTestDriveRea</example>
        [Column("DTA_TEST_DRIVE_REA")]
        public DateTime? DtaTestDriveRea { get; set; }

        /// <example>MotivoNaoTestdrive deve ter os valores: C, U, O ou P</example> 
        [Column("MOTIVO_NAO_TESTDRIVE")]
        public char? MotivoNaoTestdrive { get; set; }

        /// <example>ObsTestDrive deve ter: maxLength=400</example> 
        [MaxLength(400)]
        [Column("OBS_TEST_DRIVE")]
        public string ObsTestDrive { get; set; }

        /// <example>MaiorUtilizacao deve ter os valores: C, U, O ou P</example> 
        [Column("MAIOR_UTILIZACAO")]
        public char? MaiorUtilizacao { get; set; }

        /// <example>MaiorUtilizacaoDesc deve ter: maxLength=40.</example> 
        [MaxLength(40)]
        [Column("MAIOR_UTILIZACAO_DESC")]
        public string MaiorUtilizacaoDesc { get; set; }

        /// <example>DtaEntrevistaCons</example> 
        [Column("DTA_ENTREVISTA_CONS")]
        public DateTime? DtaEntrevistaCons { get; set; }

        /// <example>OpcionalTorre deve ser um item da tabela CAC_TIPO_OPCIONAL_TORRETA</example> 
        [Column("OPCIONAL_TORRE")]
        public int? OpcionalTorre { get; set; }

        /// <example>PrincipaisAtividadesRennotia deve ter: maxLength=100.</example> 
        [MaxLength(100)]
        [Column("PRINCIPAIS_ATIVIDADES_RENNOTIA")]
        public string PrincipaisAtividadesRennotia { get; set; }

        /// <example>HobbiesGostosRennotia deve ter: maxLength=100.</example> 
        [MaxLength(100)]
        [Column("HOBBIES_GOSTOS_RENNOTIA")]
        public string HobbiesGostosRennotia { get; set; }

        /// <example>PrincipalUsuarioRennotia deve seguir as regras da tabela CAC_TIPO_OPCIONAL_TORRETA</example> 
        [Column("PRINCIPAL_USUARIO_RENNOTIA")]
        public char? PrincipalUsuarioRennotia { get; set; }

        /// <example>Pacote deve ter: maxLength=10</example> 
        [MaxLength(10)]
        [Column("PACOTE")]
        public string Pacote { get; set; }

        /// <example>Acabamento deve ter: maxLength=10</example> 
        [MaxLength(10)]
        [Column("ACABAMENTO")]
        public string Acabamento { get; set; }

        /// <example>ClienteMarca deve ter os valores: S ou N</example> 
        [Column("CLIENTE_MARCA")]
        public char? ClienteMarca { get; set; }

        /// <example>TipoCompra deve seguir as regras da tabela CAC_TIPO_COMPRA_VEIC</example> 
        [Column("TIPO_COMPRA")]
        public int? TipoCompra { get; set; }

        /// <example>PrincipalUsuario deve seguir as regras da tabela CAC_TIPO_OPCIONAL_TORRETA</example> 
        [Column("PRINCIPAL_USUARIO")]
        public int? PrincipalUsuario { get; set; }

        /// <example>AvaliacaoUsado sempre deverá retornar REAV = 0 e REAV = 1</example> 
        [Column("AVALIACAO_USADO")]
        public int? AvaliacaoUsado { get; set; }

        /// <example>MotivoCompra motivo da compra utilizado pela pré-venda</example> 
        [Column("MOTIVO_COMPRA")]
        public int? MotivoCompra { get; set; }

        /// <example>ListaAtributos deve ter: maxLength=100.</example> 
        [MaxLength(100)]
        [Column("LISTA_ATRIBUTOS")]
        public string ListaAtributos { get; set; }

        /// <example>ListaTipoPgto deve ter: maxLength=100.</example> 
        [MaxLength(100)]
        [Column("LISTA_TIPO_PGTO")]
        public string ListaTipoPgto { get; set; }

        /// <example>CorInterna deve ter: maxLength=10</example> 
        [MaxLength(10)]
        [Column("COR_INTERNA")]
        public string CorInterna { get; set; }

        /// <example>PeriodoInteresseCompra deve buscar as opções na tabela CAC_PERIODO_INTERESSE_COMPRA</example> 
        [Column("PERIODO_INTERESSE_COMPRA")]
        public int? PeriodoInteresseCompra { get; set; }

        /// <example>Familia deve ser um item referenciado na tabela VEICULOS_FAMILIA</example> 
        [Column("FAMILIA")]
        public int? Familia { get; set; }

        /// <example>MarcaClienteAtual deve buscar referências na tabela VEIC_BOLSA_MARCA</example> 
        [Column("MARCA_CLIENTE_ATUAL")]
        public long? MarcaClienteAtual { get; set; }

        /// <example>ModeloVeiculoAtual deve buscar referências na tabela VEIC_BOLSA_MODELO</example> 
        [Column("MODELO_VEICULO_ATUAL")]
        public long? ModeloVeiculoAtual { get; set; }

        /// <example>CodigoMarca deve buscar referências na tabela VEIC_MARCA</example> 
        [Column("CODIGO_MARCA")]
        public long? CodigoMarca { get; set; }

        /// <example>CodigoModelo deve buscar referências na tabela VEIC_MODELOS</example> 
        [Column("CODIGO_MODELO")]
        public long? CodigoModelo { get; set; }

        /// <example>VersaoModelo deve buscar referências na tabela VEIC_VERSOES</example> 
        [Column("VERSAO_MODELO")]
        public long? VersaoModelo { get; set; }

        /// <summary>
        /// No Column attribute, so nothing here maps it to a table column. The update constructor
        /// does not copy these last seven properties.
        /// </summary>
        public int? Departamento { get; set; }

        /// <summary>
        /// Non-nullable int, so an unset user is 0.
        /// </summary>
        public int Usuario { get; set; }

        public int Cliente { get; set; }

        public int CbFormaContato { get; set; }

        public int CbOrigemTrafego { get; set; }
        
        public long TipoContato { get; set; }
        
        public long SubTipoContato { get; set; }
    }

    /// <summary>
    /// Update copy of an interest record that keeps the key it had before the change.
    /// </summary>
    public class CacInteresseFaaCliUpdateModel : CacInteresseFaaCliModel
    {
        /// <summary>
        /// Key of the record as stored; Interesse may hold a new key, so the row is found by this
        /// value.
        /// </summary>
        public long OriginalInteresse { get; set; }

        /// <summary>
        /// Needs both parts; a null argument throws NullReferenceException. No parameterless
        /// constructor, so binders that need one cannot create it directly.
        /// </summary>
        public CacInteresseFaaCliUpdateModel(
            CacInteresseFaaCliModel registroBase, 
            CacInteresseFaaCliBaseModel registroOriginal)
        {
            // Taken from the original record, not from the new data, so a changed Interesse still
            // finds the old row.
            OriginalInteresse = registroOriginal.Interesse;
            // Copied field by field. Departamento, Usuario, Cliente, CbFormaContato,
            // CbOrigemTrafego, TipoContato and SubTipoContato are not copied and stay at their
            // defaults.
            Interesse = registroBase.Interesse;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Contato = registroBase.Contato;
            Modelo = registroBase.Modelo;
            QtdPretendida = registroBase.QtdPretendida;
            PossibilidadeFechar = registroBase.PossibilidadeFechar;
            PretendidoNu = registroBase.PretendidoNu;
            PlacaVeiCliente = registroBase.PlacaVeiCliente;
            PlacaVeiInteresse = registroBase.PlacaVeiInteresse;
            Chassi = registroBase.Chassi;
            Avaliacao = registroBase.Avaliacao;
            Ano = registroBase.Ano;
            Cor = registroBase.Cor;
            Combustivel = registroBase.Combustivel;
            ApresentadoNu = registroBase.ApresentadoNu;
            TesteDriveNu = registroBase.TesteDriveNu;
            CategoriaInteresse = registroBase.CategoriaInteresse;
            PrazoIntencaoCompra = registroBase.PrazoIntencaoCompra;
            FormaPagto = registroBase.FormaPagto;
            DtaTesteDrive = registroBase.DtaTesteDrive;
            ModeloTesteDrive = registroBase.ModeloTesteDrive;
            RecebeCatalogo = registroBase.RecebeCatalogo;
            RecebePropostaFinanciamento = registroBase.RecebePropostaFinanciamento;
            PrazoFinancAnterior = registroBase.PrazoFinancAnterior;
            NovoPrazoFinanc = registroBase.NovoPrazoFinanc;
            NovoValorParcelas = registroBase.NovoValorParcelas;
            NovaTaxaMensal = registroBase.NovaTaxaMensal;
            ValCredPreAprov = registroBase.ValCredPreAprov;
            DtaFechamento = registroBase.DtaFechamento;
            InteresseSincronizacao = registroBase.InteresseSincronizacao;
            Preco = registroBase.Preco;
            TipoPagto = registroBase.TipoPagto;
            PrazoPagto = registroBase.PrazoPagto;
            Taxa = registroBase.Taxa;
            Icms = registroBase.Icms;
            Faturamento = registroBase.Faturamento;
            Seguimento = registroBase.Seguimento;
            TipoMoeda = registroBase.TipoMoeda;
            DtaTestDriveRea = registroBase.DtaTestDriveRea;
            MotivoNaoTestdrive = registroBase.MotivoNaoTestdrive;
            ObsTestDrive = registroBase.ObsTestDrive;
            MaiorUtilizacao = registroBase.MaiorUtilizacao;
            MaiorUtilizacaoDesc = registroBase.MaiorUtilizacaoDesc;
            DtaEntrevistaCons = registroBase.DtaEntrevistaCons;
            OpcionalTorre = registroBase.OpcionalTorre;
            PrincipaisAtividadesRennotia = registroBase.PrincipaisAtividadesRennotia;
            HobbiesGostosRennotia = registroBase.HobbiesGostosRennotia;
            PrincipalUsuarioRennotia = registroBase.PrincipalUsuarioRennotia;
            Pacote = registroBase.Pacote;
            Acabamento = registroBase.Acabamento;
            ClienteMarca = registroBase.ClienteMarca;
            TipoCompra = registroBase.TipoCompra;
            PrincipalUsuario = registroBase.PrincipalUsuario;
            AvaliacaoUsado = registroBase.AvaliacaoUsado;
            MotivoCompra = registroBase.MotivoCompra;
            ListaAtributos = registroBase.ListaAtributos;
            ListaTipoPgto = registroBase.ListaTipoPgto;
            CorInterna = registroBase.CorInterna;
            PeriodoInteresseCompra = registroBase.PeriodoInteresseCompra;
            Familia = registroBase.Familia;
            MarcaClienteAtual = registroBase.MarcaClienteAtual;
            ModeloVeiculoAtual = registroBase.ModeloVeiculoAtual;
            CodigoMarca = registroBase.CodigoMarca;
            CodigoModelo = registroBase.CodigoModelo;
            VersaoModelo = registroBase.VersaoModelo;
        }
    }

    /// <summary>
    /// Update request: new values plus the key of the stored record, matching the two constructor
    /// parameters of CacInteresseFaaCliUpdateModel.
    /// </summary>
    public class CacInteresseFaaCliEstruturaUpdateModel
    {
        public CacInteresseFaaCliModel NovosDadosRegistro { get; set; }
        public CacInteresseFaaCliBaseModel IdentificadorRegistro { get; set; }
    }
}
