using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Search filter for counter sales. [Required] on a non-nullable bool or int never rejects input,
/// because a missing value binds to false or 0.
/// </summary>
public class FiltroConsultaAtendimentoBalcaoModel
{
    /// <summary>
    /// Código da Empresa.
    /// </summary>
    [Required]
    public int Empresa { get; set; }
    /// <summary>
    /// Código da Revenda.
    /// </summary>
    [Required]
    public int Revenda { get; set; }

    /// <summary>
    /// Que trouxer somente os atendimentos do departamento selecionado.
    /// </summary>
    public string Departamentos { get; set; }

    /// <summary>
    /// Que trouxer somente os atendimentos aberto nos usuários selecionados.
    /// </summary>
    public string UsuariosAberturaChamado { get; set; }

    /// <summary>
    /// Pesquisa por usuários informados.
    /// </summary>
    public string UsuarioRequisicaoPeca { get; set; }

    /// <summary>
    /// Que trouxer somente os atendimentos relacionado ao cliente informado.
    /// </summary>
    public string Cliente { get; set; }

    /// <summary>
    /// Filtra pelo Estado do se todos for false, que neste caso trará apenas os atendimentos abertos.
    /// </summary>
    [Required]
    public bool TodosAtendimentosAbertos { get; set; }

    /// <summary>
    /// Filtra pelo Estado do se todos for false, que neste caso trará apenas os atendimentos para autorizar.
    /// </summary>
    [Required]
    public bool TodosAtendimentosParaAutorizar { get; set; }

    /// <summary>
    /// Filtra pelo Estado do se todos for false, que neste caso trará apenas os atendimentos vencidos.
    /// </summary>
    [Required]
    public bool TodosAtendimentosVencidos { get; set; }

    /// <summary>
    /// Filtra pelo Estado do se todos for false, que neste caso trará apenas os itens que estão em negociação.
    /// </summary>
    [Required]
    public bool SomenteItensEmNegociacao { get; set; }

    /// <summary>
    /// Valida a quantidade de dias para Vencer o Atendimento de Balcão
    /// </summary>
    public int? DiasParaVencer { get; set; }

    /// <summary>
    /// Filtro para trazer um período de datas na pesquisa de atendimento de balcão informa a data inicial.
    /// </summary>
    public DateTime? DataValidadeInicial { get; set; }

    /// <summary>
    /// Filtro para trazer um período de datas na pesquisa de atendimento de balcão informa a data final.
    /// </summary>
    public DateTime? DataValidadeFinal { get; set; }

    /// <summary>
    /// Classe A.
    /// </summary> 
    [Required]
    public bool ClasseA { get; set; }

    /// <summary>
    /// Classe B.
    /// </summary> 
    [Required]
    public bool ClasseB { get; set; }

    /// <summary>
    /// Classe C.
    /// </summary> 
    [Required]
    public bool ClasseC { get; set; }

    /// <summary>
    /// Classe D.
    /// </summary> 
    [Required]
    public bool ClasseD { get; set; }

    /// <summary>
    /// Classe N.
    /// </summary> 
    [Required]
    public bool ClasseN { get; set; }

    /// <summary>
    /// Código do atendimento de balcão.
    /// </summary>
    public long? Contato { get; set; }

    /// <summary>
    /// Lista todos os atendimentos que serão consultados na API do AutoBusca.
    /// </summary>
    public bool? ListarTodosAtendimentosAutoBusca { get; set; }

    /// <summary>
    /// Número do Pedido do AudoBusca.
    /// </summary>
    public long? OrderIdAutoBusca { get; set; }

    /// <summary>
    /// Lista todos os atendimentos de transferência do Rim.
    /// </summary> 
    public bool? ListarTodosPedidosTransferenciaRimDrabetix { get; set; }

    /// <summary>
    /// Número do Pedido RIM.
    /// </summary> 
    public string NumeroPedidoRim { get; set; }

    /// <summary>
    /// Data Inicial da Data da Geração do Pedido RIM.
    /// </summary> 
    public DateTime? DataPesquisaInicioGeracaoPedidoRim { get; set; }

    /// <summary>
    /// Data Final da Data da Geração do Pedido RIM.
    /// </summary> 
    public DateTime? DataPesquisaFinalGeracaoPedidoRim { get; set; }

    /// <summary>
    /// Lista todos os atendimentos de transferência do Plr.
    /// </summary> 
    [Required]
    public bool ListarTodosAtendimentosDeTransferenciaPlrRenault { get; set; }

    /// <summary>
    /// Data Inicial da Data da Geração do Pedido Plr.
    /// </summary> 
    public DateTime? DataPesquisaInicioGeracaoTransferenciaPlrRenault { get; set; }

    /// <summary>
    /// Data Final da Data da Geração do Pedido Plr.
    /// </summary> 
    public DateTime? DataPesquisaFinalGeracaoTransferenciaPlrRenault { get; set; }
}
