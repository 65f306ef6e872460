using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.DTO.Interfaces.Oficina
{
    // OfiParametroModulo
    public partial interface IOfiParametroModulo
    {
        /// <summary>
        /// Empresa and Revenda key the single OFI_PARAMETRO row read by the parameterless members;
        /// the methods that take empresa and revenda ignore them.
        /// </summary>
        int Empresa { get; set; }
        int Revenda { get; set; }

        /// <summary>
        /// Verificar se deve autorizar o orcamento
        /// </summary>
        bool DeveAutorizarOrcamento(int empresa, int revenda, IDbTransaction transaction = null);
        /// <summary>
        /// The string and nullable members return the raw column value, so callers must compare
        /// codes themselves; null means the row or column is empty.
        /// </summary>
        string UtilizaControleCategoriaOs { get; }
        string UtilizaIndustrializacao { get; }
        int? FormaContato { get; }
        int? TipoContato { get; }
        int? SubTipoContato { get; }
        string MultiploAgendamento { get; }
        /// <summary>
        /// A single character code taken as read from MOTIVO_DTA_PROMETIDA; null when the column is
        /// empty or no row exists.
        /// </summary>
        char? MotivoDataPrometida { get; }
        int? MinutosAtrasoAgenda { get; }
        string ControleRevisoes { get; }
        /// <summary>
        /// Obriga data de venda na Ficha do Veículo.
        /// </summary>
        bool ObrigarDataVendaFicha { get; }
        /// <summary>
        /// Indica se altera o KM da OS quando houver OS Execução Aberta.
        /// </summary>
        bool BloquearAlteracaoKmOsAberta { get; }
        /// <summary>
        /// Reads by the Empresa and Revenda properties, not by parameters, so they must be set
        /// before the call.
        /// </summary>
        DTO.Models.Oficina.OfiParametroModel ObterDadosOfiParametro();
        /// <summary>
        /// OBTEM TEXTO DA INTERN AÇÃO DA OFICINA PARA MONTAR RODAPÉ.
        /// </summary> 
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns>STRING (TEXTO COMPLETO)</returns> 
        string RetornaTextoOSTermoResponsabilidade(int empresa, int revenda);
        /// <summary>
        /// True only when the general block flag and the flag for the given service type are both
        /// 'S'; the types handled are 'E', 'R', 'I' and 'G', and any other type gives false.
        /// </summary>
        bool VerificaPaBloqOrcaSPagto(int Empresa, int Revenda, char tipoServicoOS);
        /// <summary>
        /// Returns every column of the row keyed by column name, for callers that need a parameter
        /// with no dedicated member.
        /// </summary>
        IDictionary<string, object> OfiParametroDictionary(int empresa, int revenda, IDbTransaction conexao = null);
        DTO.Results.Oficina.ObterPadroesNovoContatoOficinaResult ObterPadroesNovoContatoOficina(int empresa, int revenda, IDbTransaction transaction = null);

        /// <summary>
        /// Obtém o código do mecânico padrão do autoshop, de acordo com um parâmetro da oficina
        /// </summary>
        int? ObterMecanicoPadraoAutoshop(int empresa, int revenda, IDbTransaction dbTransaction = null);

        /// <summary>
        /// Obtém o código do mecânico padrão do autoshop, de acordo com código do mecânico do usuário logado na aplicação
        /// </summary>
        int? ObterMecanicoPadraoAutoshop(int empresa, int revenda, int usuario, IDbTransaction dbTransaction = null);
        /// <summary>
        /// Throws with code 412 when the row or a required default is missing; the colour is
        /// required only when validaCor is true.
        /// </summary>
        DTO.Results.Oficina.PadroesFichaSimplificadaResult ObterPadroesFichaSimplificada(int empresa, int revenda, bool validaCor = false);
        DTO.Results.Oficina.OrdemServico.ParametrosOrdemServicoInclusaoServicoResult ObterParametrosOrdemServicoInclusaoServico(int empresa, int revenda, IDbTransaction transaction = null);

        DTO.Models.Oficina.OfiAutoshopModeloFichaSimplificadaModel ObterModeloFichaSimplificada(int empresa, int revenda);
        DTO.Models.Oficina.OfiAutoshopCorFichaSimplificadaModel ObterCorFichaSimplificada(int empresa, int revenda);
        SelRegistro ObterSelRegistroSelModeloVeiculo(int empresa, int revenda, int usuario, DTO.Models.Oficina.OfiAutoshopModeloFichaSimplificadaModel selecionado = null);
        SelRegistro ObterSelRegistroSelCorVeiculo(int empresa, int revenda, DTO.Models.Oficina.OfiAutoshopCorFichaSimplificadaModel selecionado = null);
        DTO.Models.Oficina.OfiAutoshopTipoCombustivelModel ObterTipoCombustivelAutoshop(int empresa, int revenda);
        SelRegistro ObterSelRegistroSelTipoCombustivel(int empresa, int revenda, int usuario, DTO.Models.Oficina.OfiAutoshopTipoCombustivelModel selecionado = null);
        DTO.Models.Oficina.OfiAutoshopCategoriaVeiculoModel ObterCategoriaVeiculoAutoshop(int empresa, int revenda);
        SelRegistro ObterSelRegistroSelCategoriaVeiculo(int empresa, int revenda, int usuario, DTO.Models.Oficina.OfiAutoshopCategoriaVeiculoModel selecionado = null);
        /// <summary>
        /// Reads GER_REVENDA, the branch table, not the workshop parameters.
        /// </summary>
        string ObterUrlTopmotive(int empresa, int revenda);
        /// <summary>
        /// Yields 'N' when the branch leaves the setting empty.
        /// </summary>
        char ObterParametroSubirAprovacoes(int empresa, int revenda);
        
    }
}
