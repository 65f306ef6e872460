namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Kind of canonical record exchanged with the retreading exchange. The values are explicit
    /// from 0, so they must not be renumbered.
    /// </summary>
    public enum Canonico : int
    {
        CadastroCliente = 0,
        LimiteCredito = 1,
        CadastroGrupoItem = 2,
        CadastroItem = 3,
        MovimentoEstoque = 4,
        Pedido = 5
    }
}
