namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// Status codes a BeltaroException carries back to the screen's components. PerguntaSimNao is
    /// 208 (StatusCodeDeErro.ValidarComUsuario), the status the modules give a yes/no question
    /// built with ConfiguracoesComunsDeDialogo.PerguntaSimNao.
    /// </summary>
    public enum EnumFoTagReturnErrorValidacaoDeComponentes
    {
        PerguntaSimNao = 208
    }
}
