/*
 * Declares the enumerations shared across the application. Each member either stands alone by its
 * name and number, or carries a System.ComponentModel Description holding a one-letter code, a
 * display label, a file extension or a dotted type-and-method path. A member without an explicit
 * value takes the previous value plus one, so the order of declaration fixes its number. Several
 * enums give two names the same value, or two members the same Description. That makes turning a
 * number back into a name, or a Description back into a member, ambiguous.
 */
using System.ComponentModel;
namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// There are no Descriptions here, so the name and the position are all a member carries.
    /// Values run 0 (STRING) to 16 (LONGTEXT), with CHECK at 7 and CHECK2 at 8. Inserting a member
    /// mid-list renumbers every member after it.
    /// </summary>
    public enum TipoColunaSelRegistro
    {
        STRING,
        NUMBER,
        DECIMAL,
        DATE,
        DATE_TIME,
        DATE_YEAR_MONTH,
        ICON,
        CHECK,
        CHECK2,
        CURRENCY,
        PERCENT,
        CPF,
        CNPJ,
        INPUT,
        INPUT_CURRENCY,
        INPUT_PERCENT,
        LONGTEXT,
    }
}
namespace MelveLin.Utils.Enums
{
    /// <summary>
    /// Esquerda is 0 and Direita is 1, so an unset field of this type reads as Esquerda and its
    /// code "E".
    /// </summary>
    public enum AlinhamentoEnum
    {
        [Description("E")]
        Esquerda,
        [Description("D")]
        Direita
    }

    /// <summary>
    /// Unlike the code-style enums, these Descriptions are display labels with accents and spaces.
    /// The values follow declaration order, 0 to 5.
    /// </summary>
    public enum CamposEtiqueta
    {
        [Description("Empresa")]
        Empresa,
        [Description("Código Público")]
        ItemEstoquePub,
        [Description("Descrição")]
        DesItemEstoque,
        [Description("Marca")]
        Marca,
        [Description("Grupo")]
        Grupo,
        [Description("Preço público")]
        PrecoPublico,
    }


    /// <summary>
    /// Pendente is pinned to 1, so Cancelado is 2 and Realizado is 3. The default value 0 names no
    /// member.
    /// </summary>
    public enum CicloVidaContatoSituacaoEnum
    {
        [Description("P")]
        Pendente = 1,
        [Description("C")]
        Cancelado,
        [Description("R")]
        Realizado
    }

    /// <summary>
    /// It covers the same five stock conditions as CorProvidenciaEnun but in another order: Red is
    /// 2 and Black is 4 here, while there Preto is 2 and Vermelho is 3. Only Green/Verde (0) and
    /// Blue/Azul (1) match by number, so convert between the two by condition, not by casting the
    /// value.
    /// </summary>
    public enum CorCSSProvidenciaEnun
    {
        [Description("Item com estoque suficiente para atender à pendência")]
        Green,
        [Description("Item com estoque disponível para atender parcialmente à pendência")]
        Blue,
        [Description("Item com estoque igual a zero mas com pedido pendente")]
        Red,
        [Description("Item com estoque em outras filiais")]
        Gray,
        [Description("Item com estoque disponível igual a zero")]
        Black,
    }

    /// <summary>
    /// The members run in order of increasing day ranges that leave no gap from 0 up. A 45-day age
    /// falls in "31 a 60 dias", which is Green, value 2. A 91-day age falls in "&gt; 90 dias",
    /// which is Red, value 4.
    /// </summary>
    public enum CorCustoVeiculoEnum
    {
        [Description("0 a 15 dias")]
        Black,
        [Description("16 a 30 dias")]
        Gray,
        [Description("31 a 60 dias")]
        Green,
        [Description("61 a 90 dias")]
        Blue,
        [Description("> 90 dias")]
        Red,
    }

    /// <summary>
    /// Values are 0 (Verde) to 4 (Cinza) in declaration order. The Descriptions are explanatory
    /// text, not codes.
    /// </summary>
    public enum CorProvidenciaEnun
    {
        [Description("Item com estoque disponpivel sufuciente para atender à pendência")]
        Verde,
        [Description("Item com estoque disponpivel para atender parcialmente à pendência")]
        Azul,
        [Description("Item com estoque disponpivel igual a zero")]
        Preto,
        [Description("Item com estoque igual a zero mas com pedido pendente")]
        Vermelho,
        [Description("Item com estoque em outras filiais")]
        Cinza,
    }

    /// <summary>
    /// The explicit values 1 to 4 keep each number fixed if the members are reordered. Value 0
    /// names no member.
    /// </summary>
    public enum DocumentosParaEscolhaDoLayoutEnum
    {
        [Description("Orçamento")]
        Orcamento = 1,
        [Description("Romaneio")]
        Romaneio = 2,
        [Description("Ordem De Serviço")]
        OrdemDeServico = 3,
        [Description("Orçamento Balcão")]
        OrcamentoBalcao = 4,
        // The AutoShop quote prints with the workshop quote's layout (OFI parameter ModeloLayoutOrcamento),
        // so it takes Orcamento's number and MetodoModeloLayout reads it as that document.
        [Description("Orçamento")]
        AutoShopOrcamento = Orcamento,
    }

    /// <summary>
    /// Sim to Opcional are 0 to 3, each with a one-letter code. The undecorated settings continue
    /// the count from NaoImprimir at 4 to NotaAutomaticaAposFechamento at 10.
    /// </summary>
    public enum ImpressaoNFVeiculoOSEnum
    {
        [Description("S")]
        Sim,
        [Description("N")]
        Nao,
        [Description("R")]
        Regime,
        [Description("O")]
        Opcional,
        // Settings read by ImpressaoNFVeiculosOSModel and OfiOrdemServicoModulo. No file shows the
        // code each is stored under, so they carry no Description (ObterDescricao gives the name).
        NaoImprimir,
        UnificaOS,
        UnificaEOrdenaPorData,
        NaoUnifica,
        DigitacaoManual,
        NotaAutomaticaAposAprovacao,
        NotaAutomaticaAposFechamento
    }

    /// <summary>
    /// Indefinido is 0, so an unset value reads as Indefinido. Values 2 and 13 to 89 have no
    /// member. Casting one of them, such as 2, gives an unnamed value whose ToString is "2".
    /// </summary>
    public enum MotivoDesoneracaoEnum
    {
        [Description("Indefinido")]
        Indefinido = 0,
        [Description("Táxi")]
        Taxi = 1,
        [Description("Produtor Agropecuário")]
        ProdAgropecuario = 3,
        [Description("Frotista/Locadora")]
        FrotistaLocadora = 4,
        [Description("Diplomático/Consular")]
        DiplomaticoConsular = 5,
        [Description("Utilitários e Motocicletas da Amazonia Ocidental e áreas de Livre Comercio (Resolucão 714/88 e 790/94 CONTRAN e suas alterações)")]
        UtilitariosAmazoniaELivreComercio = 6,
        [Description("SUFRAMA")]
        Suframa = 7,
        [Description("Venda a Orgão Público")]
        VendaOrgaoPublico = 8,
        [Description("Outros. (NT 2011/004)")]
        Outros = 9,
        [Description("Deficiente Condutor (Convênio ICMS 38/12)")]
        DeficienteCondutor = 10,
        [Description("Deficiente Não Condutor (Convênio ICMS 38/12)")]
        DeficienteNaoCondutor = 11,
        [Description("Órgão de fomento e desenvolvimento agropecuário")]
        OrgaoFomentoEAgropecuario = 12,
        [Description("Solicitado Pelo Fisco")]
        SolicitadoPeloFisco = 90,
    }

    /// <summary>
    /// Each Description is a dotted namespace, class and method path kept as plain text. The
    /// compiler never checks it against the method it names, so a rename there must be copied here
    /// by hand.
    /// </summary>
    public enum NomeFuncoes
    {
        [Description("MelveLin.Pecas.Modulos.ClassificacaoItensModulo.ExecutaClassificacaoItens")]
        ClassificacaoItens,
        [Description("MelveLin.Services.AgendaProcessoService.DisparaExecucao")]
        ProcessoAgendamento,
    }

    /// <summary>
    /// The values are explicit and out of order (257, 687, 709, 38, 61), so the order of
    /// declaration says nothing about the numbers. Only these numbers tie a member to its text.
    /// </summary>
    public enum ObservacaoIdaFuncoesEnum
    {
        [Description("Cliente sem cadastro aprovado")]
        AtendimentoBalcaoClientesSemCadAprovado = 257,
        /// <summary>
        /// This text holds a {0} placeholder for the client, so it needs composite formatting with
        /// one argument before it is shown. Otherwise the braces stay in the output.
        /// </summary>
        [Description("Solicitação de Abertura de Atendimento para o cliente {0} que já possui um atendimento aberto para outro usuário. Atendimento Balcão.")]
        AtendePecasOutroUsuario = 687,
        [Description("DESCOMPROMETER ITEM COM PROVIDENCIA DE COMPRA.")]
        DescomprometerItemComProvidenciaDeCompra = 709,
        [Description("AP. VENDA ACIMA LIMITE CRÉDITO.")]
        AprovacaoAcimaLimiteCredito = 38,
        [Description("APROV. VENDA P/CLIENTE DEVEDOR.")]
        AprovacaoClienteDevedor = 61,
    }

    /// <summary>
    /// The values are 0, 1, 8 and 9. Numbers 2 to 7 have no member and print as bare numbers.
    /// </summary>
    public enum OfiSituacaoFranquiaEnum
    {
        [Description("Aberto")]
        Aberto = 0,
        [Description("Possui Franquia")]
        PossuiFranquia = 1,
        [Description("Enviado Frente Caixa")]
        FrenteCaixa = 8,
        [Description("Faturada")]
        Faturada = 9
    }

    /// <summary>
    /// Values run from 1 to 23 with no gap, and 0 names no member. From 4 to 17 each "Início"
    /// member is followed by its matching "Fim". From 18 on, the members are fixed look-backs in
    /// days.
    /// </summary>
    public enum PesquisaFiltroDiasEnum
    {
        [Description("Hoje")]
        Hoje = 1,
        [Description("Ontem")]
        Ontem = 2,
        [Description("Amanhã")]
        Amanha = 3,
        [Description("Início Semana Atual")]
        InicioSemanaAtual = 4,
        [Description("Fim Semana Atual")]
        FimSemanaAtual = 5,
        [Description("Início Semana Anterior")]
        InicioSemanaAnterior = 6,
        [Description("Fim Semana Anterior")]
        FimSemanaAnterior = 7,
        [Description("Início Quinzena Atual")]
        InicioQuinzenaAtual = 8,
        [Description("Fim Quinzena Atual")]
        FimQuinzenaAtual = 9,
        [Description("Início Quinzena Anterior")]
        InicioQuinzenaAnterior = 10,
        [Description("Fim Quinzena Anterior")]
        FimQuinzenaAnterior = 11,
        [Description("Início Mês Atual")]
        InicioMesAtual = 12,
        [Description("Fim Mês Atual")]
        FimMesAtual = 13,
        [Description("Início Ano Atual")]
        InicioAnoAtual = 14,
        [Description("Fim Ano Atual")]
        FimAnoAtual = 15,
        [Description("Início Mês Anterior")]
        InicioMesAnterior = 16,
        [Description("Fim Mês Anterior")]
        FimMesAnterior = 17,
        [Description("30 Dias atrás")]
        Anterior30Dias = 18,
        [Description("60 Dias atrás")]
        Anterior60Dias = 19,
        [Description("90 Dias atrás")]
        Anterior90Dias = 20,
        [Description("120 Dias atrás")]
        Anterior120Dias = 21,
        [Description("180 Dias atrás")]
        Anterior180Dias = 22,
        [Description("365 Dias atrás")]
        Anterior365Dias = 23,
    }


    /// <summary>
    /// This runs the other way from most enums here: each member name is itself a single letter and
    /// the Description holds the readable label. ToString therefore gives the short form, and
    /// values follow declaration order, 0 to 3.
    /// </summary>
    public enum PrvProvidenciaEnun
    {
        [Description("Comprar")]
        C,
        [Description("Ignorar")]
        I,
        [Description("Verificar")]
        V,
        [Description("Compra Emergência")]
        E,
    }

    /// <summary>
    /// There are no Descriptions. Normal to Retido are 0 to 2, and Cancelado is pinned at 9,
    /// leaving 3 to 8 unnamed.
    /// </summary>
    public enum SituacaoPedidoEnum
    {
        Normal,
        BackOrder,
        Retido,
        Cancelado = 9
    }


    /// <summary>
    /// ItemRecebido is 5 and ItemRequisitado is pinned at 7, so 6 has no member. ItemDevolvido and
    /// ItemCancelado follow by increment as 8 and 9.
    /// </summary>
    public enum StProvidenciaEnun
    {
        [Description("Em Aberto")]
        EmAberto,
        [Description("Aguard. Transf.")]
        AguardTransf,
        [Description("Aguard. Receb.")]
        AguardReceb,
        [Description("Aguard. Compra")]
        AguardCompra,
        [Description("Concluída")]
        Concluida,
        [Description("Item Recebido")]
        ItemRecebido,
        [Description("Item Requisitado")]
        ItemRequisitado = 7,
        [Description("Item Devolvido")]
        ItemDevolvido,
        [Description("Item Cancelado")]
        ItemCancelado
    }

    /// <summary>
    /// The members are declared out of numeric order. Each Description packs three fields separated
    /// by semicolons, in the order the first member's text lists them. Splitting
    /// ChecklistMecanico's Description on ';' gives "Checklist do Mecânico", "ChecklistMecanico"
    /// and "Mobile".
    /// </summary>
    public enum TemplateHTMLEnum
    {
        [Description("Descrição do Template;Nome do Template;Projeto")]
        ProcessoQueUtilizaraOTemplate = 2,
        [Description("Checklist do Mecânico;ChecklistMecanico;Mobile")]
        ChecklistMecanico = 1
    }

    /// <summary>
    /// Each Description is an extension without the leading dot. Cvs carries "csv". Values are 0 to
    /// 3.
    /// </summary>
    public enum TipoArquivoEnum
    {
        [Description("txt")]
        Txt,
        [Description("csv")]
        Cvs,
        [Description("xls")]
        Excel,
        [Description("pdf")]
        PDF
    }

    /// <summary>
    /// Values run from 1 (Externo) to 5 (Cortesia), and 0 names no member.
    /// </summary>
    public enum TipoAtendimentoAutoshopEnum
    {
        [Description("Externo")]
        Externo = 1,
        [Description("Interno")]
        Interno = 2,
        [Description("Garantia")]
        Garantia = 3,
        // codes made out: no file shows them; set to the database's values
        [Description("Consumidor")]
        Consumidor = 4,
        [Description("Cortesia")]
        Cortesia = 5,
    }

    /// <summary>
    /// The Descriptions are upper-case tokens without spaces, unlike the member names. Values are 0
    /// to 2.
    /// </summary>
    public enum TipoAtendimentoCliente
    {
        [Description("RECEPCAOPECAS")]
        RecepcaoPecas,
        [Description("RECEPCAOOFI")]
        RecepcaoOfi,
        [Description("ATENDIMENTOCLIENTE")]
        AtendimentoCliente
    }

    /// <summary>
    /// Each value is a char constant stored as its number: 'N' is 78, 'B' 66, 'Z' 90 and 'H' 72.
    /// Casting the value to char gives the letter back. Zebra and ZebraGC420t share the Description
    /// "Zebra" but differ in value, so only the letter tells them apart.
    /// </summary>
    public enum TipoImpressoraEnum
    {
        [Description("Normal")]
        Normal = 'N',
        [Description("Bematech")]
        Bematech = 'B',
        [Description("Zebra")]
        Zebra = 'Z',
        [Description("Zebra")]
        ZebraGC420t = 'H',
    }

    /// <summary>
    /// The codes are F, J and O for 0 to 2, and an unset value reads as Fisica.
    /// </summary>
    public enum TipoPessoaEnum
    {
        [Description("F")]
        Fisica,
        [Description("J")]
        Juridica,
        [Description("O")]
        Outras
    }

    /// <summary>
    /// Indefinido to Atendimento are 0 to 2, and Os shares 2 with Atendimento. Venda's explicit 3
    /// equals what the increment would give, so Pagamento is 4.
    /// </summary>
    public enum TipoRelatorioEnum
    {
        [Description("Indefinido")]
        Indefinido,
        [Description("Orçamento")]
        Orcamento,
        [Description("Atendimento")]
        Atendimento,

        /// <summary>
        /// The service order's report is the attendance's (its notes are OBS_ATENDIMENTO).
        /// </summary>
        [Description("Atendimento")]
        Os = Atendimento,

        // codes made out: no file shows them; set to the database's values
        [Description("Venda")]
        Venda = 3,
        [Description("Pagamento")]
        Pagamento = 4
    }

    /// <summary>
    /// Values run from 1 to 6, and 0 names no member.
    /// </summary>
    public enum TipoRelatorioPosicaoVendasEnum
    {
        [Description("Empresa")]
        Empresa = 1,
        [Description("Vendedor")]
        Vendedor = 2,
        [Description("Cliente")]
        Cliente = 3,
        [Description("Mecânico")]
        Mecanico = 4,
        [Description("Mídia")]
        Midia = 5,
        [Description("Tele Marketing")]
        TeleMarketing = 6,
    }

    /// <summary>
    /// Values follow declaration order from Externa (0) to TipoServInterGarantia (24), so inserting
    /// a member renumbers all later ones. "E" is shared by Externa, OrcamentoPublico and Padrao,
    /// "I" by Interna and Interno, and "C" by ContratoManutencaoPMS and Cortesia. From a code alone
    /// the member cannot be told.
    /// </summary>
    public enum TipoServicoOficinaEnum
    {
        [Description("E")]
        Externa,
        [Description("R")]
        Revisao,
        [Description("G")]
        Garantia,
        [Description("I")]
        Interna,
        [Description("C")]
        ContratoManutencaoPMS,
        // The price types the workshop modules name (FuncoesGeraisOficinaModulo maps TIPO_SERVICO_OS
        // 'E'/'D'/'F'/'H' to OrcamentoPublico, 'I' to Interno, 'C' to Cortesia;
        // OfiSolicitacaoModulo reads 'E' as Padrao and any code it does not list as Servico).
        [Description("E")]
        OrcamentoPublico,
        [Description("I")]
        Interno,
        [Description("C")]
        Cortesia,
        [Description("E")]
        Padrao,
        /// <summary>
        /// From Servico (9) on, no member has a Description, so the name is the only text these
        /// members carry.
        /// </summary>
        Servico,
        Agregado,
        // The pricing kinds the workshop application modules name: counter and mechanic pricing of a new
        // transaction (FechamentoOSModulo), counter service (AtendimentoOficinaModulo), normal and return
        // visit (FuncoesGeraisOficinaApplicationModulo), table price and new part (OfiNfRemessaCampoModulo).
        Balcao,
        Mecanico,
        ServicoBalcao,
        Normal,
        RetornoVisita,
        Preco_Tabela,
        Peca_Nova,
        // The kinds AtendimentoOficinaModulo (.InserirServico: intermediate and third-party requests; .ServicoSolicitacao: the new request's
        // service type) and OfiOrcamentoServico.Rentabilidade (workshop contract) name.
        Intermedaria,
        Terceiro,
        ContratoOficina,
        TipoServInterno,
        TipoServReclamSA,
        TipoServGarantia,
        TipoServInterGarantia
    }

    /// <summary>
    /// The codes are D, F and T for values 0 to 2.
    /// </summary>
    public enum TipoVendaEnum
    {
        [Description("D")]
        Web,
        [Description("F")]
        Frotista,
        [Description("T")]
        Todas
    }

    /// <summary>
    /// All Fabrica* members share "MelveLinFabrica", so mapping back from the Description is
    /// ambiguous. Only the first of the Fabrica members would be found.
    /// </summary>
    public enum UsuariosApps
    {
        /// <summary>
        /// MelveLin (0) shares this Description with MelveLinPrincipal (19), the same ambiguity the
        /// summary notes for the Fabrica members.
        /// </summary>
        [Description("MelveLinPrincipal")]
        MelveLin,
        [Description("MelveLinGestaoCompras")]
        GestaoCompras,
        [Description("MelveLinControleMateriaisConsumo")]
        ControleMateriaisConsumo,
        [Description("MelveLinControlePatrimonial")]
        ControlePatrimonial,
        [Description("MelveLinDistribuidor")]
        Distribuidor,
        [Description("MelveLinControleLocacao")]
        ControleLocacao,
        [Description("MelveLinCotasConsorcio")]
        CotasConsorcio,
        [Description("MelveLinFiscal")]
        Fiscal,
        [Description("MelveLinRelatorios")]
        Relatorios,
        [Description("MelveLinSPEDContabil")]
        SPEDContabil,
        [Description("MelveLinFluxoAtendimento")]
        FluxoAtendimento,
        [Description("MelveLinFabrica")]
        FabricaGM,
        [Description("MelveLinFabrica")]
        FabricaRennotia,
        [Description("MelveLinFabrica")]
        FabricaHD,
        [Description("MelveLinFabrica")]
        FabricaFord,
        [Description("MelveLinFabrica")]
        FabricaRalretor,
        [Description("MelveLinFabrica")]
        FabricaVW,
        [Description("MelveLinFabrica")]
        FabricaSelrozo,
        [Description("MelveLinFabrica")]
        Fabrica,
        // The members below name the application in the menu routes UsuariosModulo builds
        // ("menu/{id}/MelveLinPrincipal", "menu/{id}/MenusFabricaGM"...).
        [Description("MelveLinPrincipal")]
        MelveLinPrincipal,
        /// <summary>
        /// The Menus* members, MenusFabrica at 20 through MenusFabricaSelrozo at 27, also carry
        /// "MelveLinFabrica". That makes sixteen members in all that share that text.
        /// </summary>
        [Description("MelveLinFabrica")]
        MenusFabrica,
        [Description("MelveLinFabrica")]
        MenusFabricaGM,
        [Description("MelveLinFabrica")]
        MenusFabricaRennotia,
        [Description("MelveLinFabrica")]
        MenusFabricaHD,
        [Description("MelveLinFabrica")]
        MenusFabricaFord,
        [Description("MelveLinFabrica")]
        MenusFabricaRalretor,
        [Description("MelveLinFabrica")]
        MenusFabricaVW,
        [Description("MelveLinFabrica")]
        MenusFabricaSelrozo,
    }

    /// <summary>
    /// Accented letters are valid in C# identifiers, so these names compile as written. Values are
    /// 0 to 3.
    /// </summary>
    public enum ViaTransportePedidoEnum
    {
        [Description("R")]
        Rodoviário,
        [Description("A")]
        Aéreo,
        [Description("P")]
        Próprio,
        [Description("M")]
        Marítimo
    }

    /// <summary>
    /// The codes are N for Novo (0) and U for Usado (1).
    /// </summary>
    public enum EnumNovoUsado
    {
        [Description("N")]
        Novo,
        [Description("U")]
        Usado,
    }

    /// <summary>
    /// The codes are I, A and E for values 0 to 2, and an unset value reads as Inclusao.
    /// </summary>
    public enum EnumTipoAlteracao
    {
        [Description("I")]
        Inclusao,
        [Description("A")]
        Alteracao,
        [Description("E")]
        Exclusao,
    }

    /// <summary>
    /// The codes are P for Passivo (0) and A for Ativo (1).
    /// </summary>
    public enum EnumPassivoAtivo
    {
        [Description("P")]
        Passivo,
        [Description("A")]
        Ativo,
    }

    /// <summary>
    /// All nineteen letters are distinct, so each code maps back to exactly one member. The letters
    /// are not in alphabetical order, and values follow declaration order, 0 to 18.
    /// </summary>
    public enum EnumCategoriaServico
    {
        [Description("S")]
        Acessorios,
        [Description("N")]
        AlinhaBalanceamento,
        [Description("C")]
        Combustivel,
        [Description("D")]
        Diagnostico,
        [Description("E")]
        Eletrica,
        [Description("F")]
        Funilaria,
        [Description("P")]
        Pintura,
        [Description("U")]
        PreparaPintura,
        [Description("G")]
        RevisaoGratuita,
        [Description("Z")]
        Tapecaria,
        [Description("I")]
        Geometria,
        [Description("L")]
        Lavagem,
        [Description("B")]
        Lubrificacao,
        [Description("M")]
        Mecanica,
        [Description("A")]
        PreparaEntrega,
        [Description("V")]
        Revisao,
        [Description("R")]
        ServicoRapido,
        [Description("T")]
        Teste,
        [Description("O")]
        Outros,
    }

    /// <summary>
    /// Sim is 0, so an unset field of this type reads as Sim and its code "S", not as Nao.
    /// </summary>
    public enum EnumSimNao
    {
        [Description("S")]
        Sim,
        [Description("N")]
        Nao,
    }

    /// <summary>
    /// The codes are P, O and V for values 0 to 2.
    /// </summary>
    public enum EnumTipoOperacao
    {
        [Description("P")]
        Pecas,
        [Description("O")]
        Oficina,
        [Description("V")]
        Veiculo,
    }
    /// <summary>
    /// All four values are explicit, 0 to 3. Proposta and Propria share "P", and Contrato and Outro
    /// share "C".
    /// </summary>
    public enum EnumTipoReserva
    {
        [Description("P")]
        Proposta = 0,
        [Description("C")]
        Contrato = 1,
        // How a reservation is shown in the expiry messages: "P" (a proposal's) as Propria, any
        // other as Outro; the values only tell them apart.
        [Description("P")]
        Propria = 2,
        [Description("C")]
        Outro = 3
    }

    /// <summary>
    /// "Z" is shared by RenaveZero (0), ZeroUsado (2) and Zero (5), and "U" by RenaveUsado (1),
    /// RealizarAptidaoDenuncias (4) and Aprovacao (6). Only ESTOQUE (3) has a code of its own.
    /// </summary>
    public enum EnumRenaveZeroUsado
    {
        [Description("Z")]
        RenaveZero = 0,
        [Description("U")]
        RenaveUsado = 1,
        // The names the Renave modules pass to the approval check (only "Z" reads the zero-km flag).
        [Description("Z")]
        ZeroUsado = 2,
        [Description("E")]
        ESTOQUE = 3,
        [Description("U")]
        RealizarAptidaoDenuncias = 4,
        // The names the Renave controllers pass to MostraAbaAprovacao: the zero-km screen "Z",
        // the used-vehicle screen "U".
        [Description("Z")]
        Zero = 5,
        [Description("U")]
        Aprovacao = 6,
    }

    /// <summary>
    /// Values run from 1 to 5, and 0 names no member. The identifier Serviços keeps its ç, which is
    /// valid C#.
    /// </summary>
    public enum ExportacaoServicoCatalogoEnum
    {
        [Description("Serviços")]
        Serviços = 1,
        // The name the schedule of the service catalog export uses.
        [Description("Serviços")]
        Servico = Serviços,
        [Description("Categoria")]
        Categoria = 2,
        [Description("Familia")]
        Familia = 3,
        [Description("Marca")]
        Marca = 4,
        [Description("Modelo")]
        Modelo = 5,
    }

    /// <summary>
    /// Only six of the eight singular members get a plural alias: TipoIdentificacao and TipoCliente
    /// have none. Each alias shares its singular's value and Description.
    /// </summary>
    public enum ExportacaoClienteCatalogoEnum
    {
        [Description("País")]
        Pais = 1,
        [Description("Estado")]
        Estado = 2,
        [Description("Cidade")]
        Cidade = 3,
        [Description("Gênero")]
        Genero = 4,
        [Description("Tipo de Identificação")]
        TipoIdentificacao = 5,
        [Description("Tipo de Cliente")]
        TipoCliente = 6,
        [Description("Segmento")]
        Segmento = 7,
        [Description("Cliente")]
        Cliente = 8,
        // The plural names the schedule of the customer catalog export uses.
        [Description("País")]
        Paises = Pais,
        [Description("Estado")]
        Estados = Estado,
        [Description("Cidade")]
        Cidades = Cidade,
        [Description("Gênero")]
        Generos = Genero,
        [Description("Segmento")]
        Segmentos = Segmento,
        [Description("Cliente")]
        Clientes = Cliente,
    }


    /// <summary>
    /// Estoque (4) is the only member without a plural alias. Each alias shares its singular's
    /// value and Description.
    /// </summary>
    public enum ExportacaoDiversoCatalogoEnum
    {
        [Description("Canal")]
        Canal = 1,
        [Description("Tipo de Transação")]
        TipoTransacao = 2,
        [Description("Loja")]
        Loja = 3,
        [Description("Estoque")]
        Estoque = 4,
        [Description("Pagamento")]
        Pagamento = 5,
        [Description("Tipo de Pagamento")]
        TipoPagamento = 6,
        // The plural names the schedule of the miscellaneous catalog export uses.
        [Description("Canal")]
        Canais = Canal,
        [Description("Tipo de Transação")]
        TipoTransacoes = TipoTransacao,
        [Description("Loja")]
        Lojas = Loja,
        [Description("Pagamento")]
        Pagamentos = Pagamento,
        [Description("Tipo de Pagamento")]
        TipoPagamentos = TipoPagamento,
    }


    /// <summary>
    /// Família and Familia differ only by the accent, so C# treats them as two names, here bound to
    /// the same value 3.
    /// </summary>
    public enum ExportacaoPecaCatalogoEnum
    {
        [Description("Departamento")]
        Departamento = 1,
        [Description("Marca")]
        Marca = 2,
        [Description("Família")]
        Família = 3,
        [Description("Categoria")]
        Categoria = 4,
        [Description("Fornecedor")]
        Fornecedor = 5,
        [Description("Pecas")]
        Pecas = 6,
        // The names the schedule of the part catalog export uses.
        [Description("Família")]
        Familia = Família,
        [Description("Pecas")]
        Peca = Pecas,
    }
}
