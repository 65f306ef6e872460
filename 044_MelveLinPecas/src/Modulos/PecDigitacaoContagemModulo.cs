/*
 * Handles manual, page-based entry of inventory counts. ObterConfiguracoes tells the screen what
 * the user may see. ObterItensContagem loads the items and may eliminate an unfinished round after
 * a yes/no confirmation. AtualizarContagem writes one quantity into the column for its round and
 * recalculates the divergence. ObterItemLocacao gathers an item's description and locations for
 * users holding function 48.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos;

public class PecDigitacaoContagemModulo : BaseModulo
{
    private readonly PecItemInventarioModulo _pecItemInventarioModulo;

    public PecDigitacaoContagemModulo()
    {
        _pecItemInventarioModulo = new PecItemInventarioModulo(DbContext);
    }

    /// <summary>
    /// ExibeApenasItensSemContagem is true only when the user has menu 84120 and
    /// CONSISTIR_DIGIT_INVENTARIO is on; FuncoesUsuario is asked only about function 48.
    /// </summary>
    public static PecDigitacaoContagemConfiguracoesResult ObterConfiguracoes(int empresa, int revenda, int usuario)
    {
        FuncoesGerais funcoesGerais = new();

        bool permissaoExibeApenasItensPendentes = funcoesGerais.PermissaoMenu(84120, empresa, revenda, usuario);

        PecParametroModulo pecParametroModulo = new();
        bool consistirContagemEntrada = pecParametroModulo.ObterParametro(empresa, revenda, "CONSISTIR_DIGIT_INVENTARIO");

        PecDigitacaoContagemConfiguracoesResult result = new()
        {
            ExibeApenasItensSemContagem = permissaoExibeApenasItensPendentes && consistirContagemEntrada,
            FuncoesUsuario = UsuariosModulo.ObterListaFuncoes(usuario, new int[] { 48 })
        };

        return result;
    }

    /// <summary>
    /// Loads the items for the request. When they belong to more than one round and the client
    /// sends current items, it first asks whether to eliminate the incomplete count; once that is
    /// confirmed, elimination uses the highest round and the highest page. Whenever current items
    /// were sent, the list is cleared and reloaded, so the returned list reflects any elimination.
    /// </summary>
    public List<PecItemInventarioDigitacaoContagemResult> ObterItensContagem(PecDigitacaoContagemParametrosModel parametros)
    {
        List<PecItemInventarioDigitacaoContagemResult> itensContagem = _pecItemInventarioModulo.ObterItensInventarioDigitacaoContagem(parametros);

        int quantidadeContagemDiferente = itensContagem.GroupBy(x => x.SeqContagem).Count();
        if (quantidadeContagemDiferente > 1 && parametros.ItensContagemAtual.Count > 0)
        {
            if (!parametros.EliminaContagemIncompleta)
            {
                var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Elimina contagem incompleta?");
                throw new BeltaroException("Operação necessita de confirmação", dialog: dialog);
            }

            // More than one group means the list is not empty, so Max cannot throw here. Max over
            // int? skips nulls and gives null only when every page is null.
            int seqContagem = itensContagem.Max(x => x.SeqContagem);  
            int? pagina = itensContagem.Max(x => x.Pagina);
            _pecItemInventarioModulo.AtualizaEliminaContagem(parametros.Empresa, parametros.Revenda, pagina, seqContagem);
        }

        if (parametros.ItensContagemAtual.Count > 0)
        {
            parametros.ItensContagemAtual = new List<int>();
            itensContagem = _pecItemInventarioModulo.ObterItensInventarioDigitacaoContagem(parametros);
        }
            
        return itensContagem;
    }

    public PecItemInventarioDigitacaoContagemResult AtualizarContagem(PecDigitacaoContagemAtualizaModel parametros)
    {
        // Accepts 0 to 10,000,000 inclusive; e.g. -1 or 10,000,001 is rejected.
        if (parametros.Quantidade is < 0 or > 10000000)
        {
            throw new BeltaroParametrosRequestInvalidos("Valor informado está fora dos limites permitidos e aceitáveis para este campo! Digite outro valor entre Zero e 10.000.000.");
        }
            
        PecItemInventarioModel itemInventario = _pecItemInventarioModulo.ObterItemInventario(parametros.Empresa, parametros.Revenda, parametros.ItemEstoque);
            
        itemInventario.SeqContagem = parametros.SeqContagem;
        // Rounds 1 to 3 fill their own column; any other value, including 0 or 5, lands in
        // Contagem4.
        switch (itemInventario.SeqContagem)
        {
            case 1:
                itemInventario.Contagem1 = parametros.Quantidade;
                break;
            case 2:
                itemInventario.Contagem2 = parametros.Quantidade;
                break;
            case 3:
                itemInventario.Contagem3 = parametros.Quantidade;
                break;
            default:
                itemInventario.Contagem4 = parametros.Quantidade;
                break;
        }

        // The divergence is recalculated for the round before saving, and the row is read back so
        // the caller gets the stored values.
        itemInventario = _pecItemInventarioModulo.CalculaDivergenciaContagem(itemInventario, parametros.SeqContagem);
        _pecItemInventarioModulo.AlteraItemInventario(itemInventario);
            
        return _pecItemInventarioModulo.ObterItemInventarioDigitacaoContagem(parametros.Empresa, parametros.Revenda, parametros.ItemEstoque, parametros.SeqContagem);
    }

    /// <summary>
    /// Requires function 48. The item's short description and its locations at this revenda are
    /// fetched separately and merged into one model.
    /// </summary>
    public static PecDigitacaoContagemItemLocacaoModel ObterItemLocacao(int empresa, int revenda, int usuario, int itemEstoque)
    {
        FuncoesGerais funcoesGerais = new();
        if (!funcoesGerais.PermissaoFuncao(usuario, 48))
        {
            throw new BeltaroParametrosRequestInvalidos("[Erro 2171] Usuário não possui permissão para alterar/incluir locações de itens do estoque. (Função: 48)");
        }

        PecItemEstoqueResumidoDescModel itemEstoqueConsulta = new PecItemEstoqueModulo().ObterItemEstoqueResumidoDesc(empresa, itemEstoque);
        PecItemRevendaLocalizacoesModel localizacoes = new PecItemRevendaModulo().ObtemLocalizacoes(empresa, revenda, itemEstoque);

        PecDigitacaoContagemItemLocacaoModel result = new()
        {
            Empresa = itemEstoqueConsulta.Empresa,
            ItemEstoque = itemEstoqueConsulta.ItemEstoque,
            ItemEstoquePub = itemEstoqueConsulta.ItemEstoquePub,
            DesItemEstoque = itemEstoqueConsulta.DesItemEstoque,
            Localizacoes = localizacoes
        };

        return result;
    }
}
