/*
 * Records and reads the progress of a stock reclassification as a StatusClassificacaoEstoque
 * object stored through GerDefault, keyed by the empresa, revenda, formulario and usuario held by
 * the instance. Each write stamps the current time, and a read with nothing stored returns a
 * placeholder instead of null.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Geral;
using System;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
     public class LogClassificacaoEstoqueModulo
    {
        public int empresa { get; set; }
        public int revenda { get; set; }
        public string formulario { get; set; }
        public int usuario { get; set; }

        /// <summary>
        /// The four values form the storage key; leaving out formulario gives an empty string, and
        /// leaving out usuario gives 0.
        /// </summary>
        public LogClassificacaoEstoqueModulo(int empresa, int revenda, string formulario = "", int usuario = 0)
        {
            this.empresa = empresa;
            this.revenda = revenda;
            this.formulario = formulario;
            this.usuario = usuario;
        }

        /// <summary>
        /// A stage of a reclassification still running (not yet concluded).
        /// </summary>
        public void GravaEtapaReclassificacao(string mensagem, bool erro)
        {
            GravaEtapaReclassificacao(mensagem, erro, false);
        }

        /// <summary>
        /// Passing concluido as true marks the final stage; the record is saved under this
        /// instance's four-part key.
        /// </summary>
        public void GravaEtapaReclassificacao(string mensagem, bool erro, bool concluido)
        {
            StatusClassificacaoEstoque Obj = new StatusClassificacaoEstoque();
            Obj.mensagem = mensagem;
            Obj.erro = erro;
            Obj.concluido = concluido;
            Obj.dtaRegistro = DateTime.Now;

            GerDefault.GravaDefault(this.empresa, this.revenda, this.formulario, this.usuario, Obj);
        }

        public StatusClassificacaoEstoque RetornaStatusClassificacaoEstoque()
        {
            GerDefault gerDefault = new();
            StatusClassificacaoEstoque rtn = gerDefault.ObterDefault<StatusClassificacaoEstoque>(this.empresa, this.revenda, this.formulario, this.usuario, 0);
            // The placeholder reports neither an error nor a conclusion and is dated now, so only
            // its message sets it apart from a running stage.
            if (rtn == null)
            {
                rtn = new()
                {
                    mensagem = "Não encontrou log",
                    erro = false,
                    concluido = false,
                    dtaRegistro = DateTime.Now
                };
            }

            return rtn;
        }

    }
}
