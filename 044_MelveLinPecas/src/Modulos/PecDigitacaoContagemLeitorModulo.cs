using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Pecas.Modulos;

public class PecDigitacaoContagemLeitorModulo : BaseModulo
{
    /// <summary>
    /// Item-inventory queries and updates, built on this module's DbContext, so transactions begun
    /// here through DbContext can be passed into its calls.
    /// </summary>
    private readonly PecItemInventarioModulo _pecItemInventarioModulo;

    public PecDigitacaoContagemLeitorModulo()
    {
        _pecItemInventarioModulo = new PecItemInventarioModulo(DbContext);
    }

    public PecDigitacaoContagemLeitorStatusInventarioResult ObterStatusInventario(int empresa, int revenda, IDbTransaction transaction = null)
    {
        // Items in these situations take part in the count; IniciarContagem may narrow this set
        // for later rounds.
        char[] situacoes = { 'D', 'I', 'F' };
        PecDigitacaoContagemLeitorStatusInventarioResult result = new PecDigitacaoContagemLeitorStatusInventarioResult();

        int? seqContagemAtual = _pecItemInventarioModulo.ObterMaxPorSituacaoes<int?>(empresa, revenda, situacoes, "SEQ_CONTAGEM", transaction);
        if (!seqContagemAtual.HasValue)
        {
            result.Status = "Não existem itens com digitação pendente";
            result.StatusCor = "Black";
        }

        if (seqContagemAtual == 0)
        {
            result.ContagemAtual = 1;
            result.IniciarContagem = true;
            result.Status = $"Pronto para iniciar contagem {result.ContagemAtual}";
            result.StatusCor = "Navy";
        }

        if (seqContagemAtual is 1 or 2 or 3 or 4)
        {
            int? contagemBrirazo = _pecItemInventarioModulo.ObterMaxPorSituacaoes<int?>(empresa, revenda, situacoes, "BRIRAZO_CONTAGEM", transaction);
            // A BRIRAZO_CONTAGEM above the current round means the last round was settled and a
            // new one is due. For example, current 2 with next 3 offers to start round 3. A null
            // next value compares false and falls to "in progress".
            if (contagemBrirazo > seqContagemAtual)
            {
                result.ContagemAtual = contagemBrirazo.Value;
                result.IniciarContagem = true;
                result.Status = $"Pronto para iniciar contagem {result.ContagemAtual}";
                result.StatusCor = "Navy";
            }
            else
            {
                result.ContagemAtual = seqContagemAtual.Value;
                result.ContinuarContagem = true;
                result.ApurarContagem = true;
                result.Status = $"Contagem {result.ContagemAtual} em andamento";
                result.StatusCor = "Green";

                // A finished count clears both action flags but keeps the green colour, with a
                // finished message in place of the in-progress one.
                if (_pecItemInventarioModulo.ContagemFinalizada(empresa, revenda))
                {
                    result.Status = "Contagem de inventário finalizada";
                    result.ContinuarContagem = false;
                    result.ApurarContagem = false;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Origin 0 is labelled Estoque and every other value Boutique.
    /// </summary>
    private PecDigitacaoContagemLeitorAbaDigitacaoResult ObterStatusAbaDigitacao(int origemContagem) =>
        new()
        {
            TextoOrigemContagem = origemContagem == 0 ? "Estoque": "Boutique",
            ProsseguirParaDigitacao = true
        };

    public PecDigitacaoContagemLeitorAbaDigitacaoResult IniciarContagem(PecDigitacaoContagemLeitorIniciarModel parametros)
    {
        PecDigitacaoContagemLeitorStatusInventarioResult statusInventario = ObterStatusInventario(parametros.Empresa, parametros.Revenda);
        char[] situacoes = { 'D', 'I', 'F' };

        if (!statusInventario.IniciarContagem)
        {
            throw new BeltaroParametrosRequestInvalidos($"Não foi possível realizar o processo.{Environment.NewLine}{statusInventario.Status}");
        }

        if (statusInventario.ContagemAtual != 1)
        {
            if (!parametros.ConfirmaContarItensDivergentes)
            {
                var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Contar apenas itens divergentes?");
                throw new BeltaroException("Operação necessita de confirmação", dialog: dialog);
            }

            if (parametros.ContarApenasItensDivergentes)
            {
                situacoes = new char[] { 'D', 'I' };
            }
        }

        // The round number and the situation set are handed to the item module, which updates the
        // matching items to start this round.
        _pecItemInventarioModulo.AtualizaContagemIniciarPorSituacao(parametros.Empresa, parametros.Revenda, statusInventario.ContagemAtual, situacoes);
        return ObterStatusAbaDigitacao(parametros.OrigemContagem);
    }

    /// <summary>
    /// Allowed only while a round is in progress and not finished, as decided by
    /// ObterStatusInventario.
    /// </summary>
    public PecDigitacaoContagemLeitorAbaDigitacaoResult ContinuarContagem(PecDigitacaoContagemLeitorOrigemContagemBase parametros)
    {
        PecDigitacaoContagemLeitorStatusInventarioResult statusInventario = ObterStatusInventario(parametros.Empresa, parametros.Revenda);
        if (!statusInventario.ContinuarContagem)
        {
            throw new BeltaroParametrosRequestInvalidos($"Não foi possível realizar o processo.{Environment.NewLine}{statusInventario.Status}");
        }

        return ObterStatusAbaDigitacao(parametros.OrigemContagem);
    }

    /// <summary>
    /// Settles the current round. Checks run in a fixed order: the ApurarContagem flag, permission
    /// on menu 84120, then two confirmations. The first confirmation acknowledges that estoque and
    /// boutique counts are finished; the second is a yes/no to finalize. Each missing confirmation
    /// throws a dialog, and the client repeats the call with that field set. No write happens until
    /// every check passes.
    /// </summary>
    public string ApurarContagem(PecDigitacaoContagemLeitorApurarModel parametros)
    {
        PecDigitacaoContagemLeitorStatusInventarioResult statusInventario = ObterStatusInventario(parametros.Empresa, parametros.Revenda);
        if (!statusInventario.ApurarContagem)
        {
            throw new BeltaroParametrosRequestInvalidos($"Não foi possível realizar o processo.{Environment.NewLine}{statusInventario.Status}");
        }

        FuncoesGerais funcoesGerais = new();
        if (!funcoesGerais.PermissaoMenu(84120, parametros.Empresa, parametros.Revenda, parametros.Usuario))
        {
            throw new BeltaroParametrosRequestInvalidos($"Usuário não possui permissão para o menu <Atualiza Itens>.{Environment.NewLine}Apenas um usuário com esta permissão pode apurar a contagem.");
        }

        if (!parametros.ProcessoApenasContagemFinalizadas)
        {
            var dialog = ConfiguracoesComunsDeDialogo.DialogoOk("Este processo deve ser realizado apenas quando a contagem do estoque e da boutique estiverem finalizados.");
            throw new BeltaroException("Operação necessita de confirmação", dialog: dialog);
        }

        if (!parametros.FinalizarApurarContagem)
        {
            var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Deseja finalizar e apurar a contagem {statusInventario.ContagemAtual}?");
            throw new BeltaroException("Operação necessita de confirmação", dialog: dialog);
        }

        // The divergence calculation runs in its own transaction: it is committed on success, and
        // on any exception it is rolled back and the exception rethrown, so writes made in it are
        // undone.
        IDbTransaction transaction = DbContext.IniciaTransacao();
        try
        {
            // -1 is passed as the user id for this calculation, under the name usuarioAutomatico.
            const int usuarioAutomatico = -1;
            _pecItemInventarioModulo.CalcularDivergenciasContagemDigitacao(parametros.Empresa, parametros.Revenda, usuarioAutomatico, statusInventario.ContagemAtual, transaction);
            DbContext.CommitTransaction(transaction);
        }
        catch (Exception)
        {
            DbContext.RollbackTransaction(transaction);
            throw;
        }

        return $"Apuração da contagem {statusInventario.ContagemAtual} foi finalizada com sucesso.";
    }

    /// <summary>
    /// Reports whether divergences remain. The inventory status is read only to fill Contagem,
    /// which is set only when divergences exist; otherwise the message says the inventory is ready
    /// for the item update.
    /// </summary>
    public PecStatusDivergenciaContagemLeitorResult ObterStatusDivergenciaContagem(int empresa, int revenda)
    {
        PecStatusDivergenciaContagemLeitorResult result = new();

        PecDigitacaoContagemLeitorStatusInventarioResult statusInventario = ObterStatusInventario(empresa, revenda);

        if (_pecItemInventarioModulo.ExisteDivergenciasContagem(empresa, revenda))
        {
            result.Mensagem = "Existem itens com divergências de contagem." + Environment.NewLine + "Deseja emitir o relatório de divergências?";
            result.QuestionaImprimeDivergencias = true;
            result.Contagem = statusInventario.ContagemAtual;
        }
        else
        {
            result.Mensagem = "Inventário não possui divergências." 
                              + Environment.NewLine 
                              + "Processo pronto para a atualização de itens."
                              + Environment.NewLine
                              + "Caso necessário, os ajustes de estoque boutique serão realizados durante o processo"
                              + Environment.NewLine
                              + "de atualização de itens.";
            result.QuestionaImprimeDivergencias = false;
        }

        return result;
    }

    /// <summary>
    /// Looks up one item by its public code for a round. When seqContagem is null it takes
    /// ObterStatusInventario's current round. After the two assignments seqContagem always has a
    /// value, so the .Value below cannot fail. ImportarArquivoColetor passes the round and its
    /// transaction explicitly.
    /// </summary>
    public PecItemInventarioDigitacaoContagemLeitorResult ObterItemInventario(PecDigitacaoContagemLeitorItemInventarioParametrosModel parametros, int? seqContagem = null, IDbTransaction transaction = null)
    {
        int contagem = seqContagem ?? ObterStatusInventario(parametros.Empresa, parametros.Revenda).ContagemAtual;
        seqContagem ??= contagem;

        PecParametroModulo parametroModulo = new();
        // With TROCA_PONTOVIRGULA_BARRA on, semicolons in the code become slashes and the result
        // is trimmed, e.g. " 12;34 " becomes "12/34". This changes the caller's parametros object.
        if (parametroModulo.ObterParametro(parametros.Empresa, parametros.Revenda, "TROCA_PONTOVIRGULA_BARRA"))
        {
            parametros.ItemEstoquePub = parametros.ItemEstoquePub?.Replace(";", "/").Trim();
        }

        PecItemInventarioDigitacaoContagemLeitorResult itemInventario = _pecItemInventarioModulo.ObterItemInventarioDigitacaoContagemLeitor(parametros.Empresa, parametros.Revenda, seqContagem.Value, parametros.ItemEstoquePub, transaction);
        // Null means the item is not in the inventory for this round or, per the message, has no
        // divergence; either way the request is rejected.
        if (itemInventario == null)
        {
            throw new BeltaroParametrosRequestInvalidos($"Item[{parametros.ItemEstoquePub}] não encontrado no cadastro de inventário ou não possui divergência.");
        }

        return itemInventario;
    }
        
    /// <summary>
    /// Records a quantity for an item. Zero and negative quantities are rejected before the round
    /// is looked up. The round comes from contagem when given, else from the current status. The
    /// transaction is passed on so that a file import stays in one unit.
    /// </summary>
    public void AtualizarContagem(PecDigitacaoContagemLeitorAlteraQtdeContagem parametros, int? contagem = null, IDbTransaction transaction = null)
    {
        if (parametros.Quantidade <= 0)
        {
            throw new BeltaroParametrosRequestInvalidos($"Quantidade deve ser maior que 0 - [{parametros.ItemEstoque}].");
        }

        int seqContagem = contagem ?? ObterStatusInventario(parametros.Empresa, parametros.Revenda).ContagemAtual;
        contagem ??= seqContagem;
            
        _pecItemInventarioModulo.AtualizaQtdeContagemInventario(parametros, contagem.Value, transaction);
    }
        
    /// <summary>
    /// Undoes a reading by sending the same item with the quantity negated, e.g. 5 becomes -5, to
    /// the same update that AtualizarContagem uses. It calls the item module directly, so the
    /// positive-quantity check does not apply, and it changes the caller's parametros.
    /// </summary>
    public void DesconsiderarContagem(PecDigitacaoContagemLeitorAlteraQtdeContagem parametros)
    {
        int seqContagem = ObterStatusInventario(parametros.Empresa, parametros.Revenda).ContagemAtual;

        parametros.Quantidade *= -1;
        _pecItemInventarioModulo.AtualizaQtdeContagemInventario(parametros, seqContagem);
    }

    /// <summary>
    /// Imports a collector file sent as Base64 text, one "item;quantity" line per reading. The
    /// round is read once before the loop, so every line uses the same round. All lines share one
    /// transaction: a bad line, an unknown item or a non-positive quantity throws, rolls back every
    /// line already applied and rethrows. An empty file writes nothing and returns an empty list.
    /// </summary>
    public List<PecDigitacaoContagemLeitorArquivoColetorResult> ImportarArquivoColetor(PecDigitacaoContagemLeitorImportarColetorParametrosModel parametros)
    {
        byte[] bytes = Convert.FromBase64String(parametros.Arquivo);
        int index = 0;
        int sequencia = parametros.SequenciaAtual + 1;
        PecDigitacaoContagemLeitorStatusInventarioResult statusInventario = ObterStatusInventario(parametros.Empresa, parametros.Revenda);

        List<PecDigitacaoContagemLeitorArquivoColetorResult> result = new();
        using MemoryStream memoryStream = new(bytes);
        using StreamReader streamReader = new(memoryStream);
            
        IDbTransaction transaction = DbContext.IniciaTransacao();
        try
        {
            while (!streamReader.EndOfStream)
            {
                string linha = streamReader.ReadLine();
                // A line must have exactly two fields, so "A1;2;x" or a line without a semicolon
                // fails. The loop condition has already ruled out end of stream, so ReadLine
                // returns a line here.
                string[] campos = linha!.Split(';');

                if (campos.Length != 2)
                {
                    throw new BeltaroParametrosRequestInvalidos($"Formato arquivo inválido!{Environment.NewLine}{index} - [{linha}]");
                }

                string itemEstoquePub = campos[0];
                if (string.IsNullOrWhiteSpace(itemEstoquePub))
                {
                    throw new BeltaroParametrosRequestInvalidos($"ItemEstoquePub inválido!{Environment.NewLine}{index} - [{linha}]");
                }
                    
                // double.TryParse reads the quantity with the current culture's number format.
                if (string.IsNullOrWhiteSpace(campos[1]) || !double.TryParse(campos[1], out double quantidade))
                {
                    throw new BeltaroParametrosRequestInvalidos($"Quantidade inválida!{Environment.NewLine}{index} - [{linha}]");
                }

                PecDigitacaoContagemLeitorItemInventarioParametrosModel itemInventarioParametros = new()
                {
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    ItemEstoquePub = itemEstoquePub
                };

                // The lookup and the update both get the fixed round and the open transaction.
                PecItemInventarioDigitacaoContagemLeitorResult itemInventario = ObterItemInventario(itemInventarioParametros, statusInventario.ContagemAtual, transaction);
                    
                PecDigitacaoContagemLeitorAlteraQtdeContagem alteraQtdeContagem = new()
                {
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    ItemEstoque = itemInventario.ItemEstoque,
                    Quantidade = quantidade,
                    OrigemContagem = parametros.OrigemContagem
                };

                AtualizarContagem(alteraQtdeContagem, statusInventario.ContagemAtual, transaction);
                    
                result.Add(new PecDigitacaoContagemLeitorArquivoColetorResult
                {
                    ItemEstoque = itemInventario.ItemEstoque,
                    ItemEstoquePub = itemInventario.ItemEstoquePub,
                    DesItemEstoque = itemInventario.DesItemEstoque,
                    Quantidade = quantidade,
                    Sequencia = sequencia
                });

                index++;
                sequencia++;
            }
            DbContext.CommitTransaction(transaction);
        }
        catch (Exception)
        {
            DbContext.RollbackTransaction(transaction);
            throw;
        }

        return result;
    }
}
