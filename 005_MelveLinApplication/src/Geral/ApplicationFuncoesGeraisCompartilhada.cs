/*
 * Writes a HabilitaOS log entry through SisLogModulo, stamped with the nullable value from
 * DataHoraBD, and reports the outcome as a returned string instead of throwing.
 */
using MelveLin.Geral;
using System;

namespace MelveLin.Application.Geral
{
    public class ApplicationFuncoesGeraisCompartilhada
    {
        public FuncoesGerais FuncoesGeraisObj()
        {
            return new FuncoesGerais();
        }

        public string GravarSisLogHabilitaOS(int empresa, int revenda, int usuario, string tipointegracao)
        {
            try
            {
                SisLog.Modulo.SisLogModulo sisLog = new();
                FuncoesGerais funGer = FuncoesGeraisObj();
                DateTime? d = funGer.DataHoraBD();
                sisLog.GravarSisLogHabilitaOS(empresa, revenda, usuario, d, tipointegracao);
                return "Log Gravado com Sucesso.";
            }
            catch (Exception ex) 
            {
                // A failure in any step, including reading the time, ends here, so callers must
                // inspect the returned text to detect errors.
                return "Erro ao Gravar o Log: " + ex.Message;
            }
        }
    }
}
