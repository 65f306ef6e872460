/*
 * Returns the next fiscal document number for a company branch found by CNPJ, for model 55 or 65.
 * After checking the inputs, it reads the branch row from GER_REVENDA and requires its EL
 * integration flag to be S. It then reads the branch's form from MODELO_NF_EL and confirms that
 * form is registered for the requested series in GER_FORMULARIO_CAPA. Only then does it ask
 * FuncoesGerais for the next value of the NUMERO_NOTA_ column named after that form. Every failure
 * along this chain leaves the number empty and ends in the same invalid-request error.
 */
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Diagnostics;

namespace MelveLin.Geral.Modulos
{
    public class GerConsultaNumeracoELModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcao = new FuncoesGerais();

        public string GetProximoNumeracaoDocumentoFiscal(string cnpj, string serie, string modelo)
        {
            // Only shorter values are rejected; a CNPJ longer than 14 characters passes this
            // check.
            if (cnpj.Length < 14)
            {
                throw new BeltaroParametrosRequestInvalidos($"CNPJ {cnpj} deve conter os 14 dígitos");
            }

            if (!modelo.Equals("55") && !modelo.Equals("65"))
            {
                throw new BeltaroParametrosRequestInvalidos($"MODELO {modelo} inválido. São esperados os modelos 55 (NF-e) ou 65 (NFC-e)");
            }

            var numeroDoc = "";
            EmpresaRevendaEL empresaRevendaEl = GetEmpresaRevendaCnpj(cnpj);
            if (empresaRevendaEl != null && !string.IsNullOrWhiteSpace(empresaRevendaEl.IntegracaoEL) && empresaRevendaEl.IntegracaoEL.Equals("S"))
            {
                // Empresa and Revenda come back as strings and are converted here; a non-numeric
                // value would make Convert.ToInt32 throw.
                string? formularioNfEl = GetFormulario(Convert.ToInt32(empresaRevendaEl.Empresa), Convert.ToInt32(empresaRevendaEl.Revenda));
                if (!string.IsNullOrWhiteSpace(formularioNfEl))
                {
                    List<string> series = GetSerieFormulario(Convert.ToInt32(empresaRevendaEl.Empresa), serie);
                    foreach (var itemFormulario in series)
                    {
                        if (itemFormulario.Equals(formularioNfEl))
                        {
                            // The counter column name is built from the matching form, so form X
                            // reads NUMERO_NOTA_X in FAT_MOVIMENTO_CAPA. The break stops after the
                            // first match.
                            numeroDoc = _funcao.BuscaProximoNumero(
                                    Convert.ToInt32(empresaRevendaEl.Empresa),
                                    Convert.ToInt32(empresaRevendaEl.Revenda),
                                    "FAT_MOVIMENTO_CAPA",
                                    "NUMERO_NOTA_" + itemFormulario, 1, "", 0).ToString();
                            break;
                        }
                    }
                }
            }

            if (string.IsNullOrWhiteSpace(numeroDoc))
            {
                throw new BeltaroParametrosRequestInvalidos($"Série inválida ou empresa não habilitada para integração com a BELRORIX");
            }

            return numeroDoc;
        }

        private EmpresaRevendaEL GetEmpresaRevendaCnpj(string cnpjEmpresa)
        {
            try
            {
                string sqlBuscaEmpresaRevenda = @"select GR.EMPRESA Empresa,
                                       GR.REVENDA Revenda,
                                       GR.INTEGRACAO_EL IntegracaoEL
                                  from GER_REVENDA GR
                                 where GR.CNPJ = :cnpjEmpresa
                                 order by GR.REVENDA";

                return DbContext.Obter<EmpresaRevendaEL>(sqlBuscaEmpresaRevenda, new { cnpjEmpresa });
            }
            catch (Exception ex)
            {
                // Rethrows with the original message only, attaching a stack trace with file
                // information captured at this catch rather than the one carried by ex.
                throw new BeltaroException(ex.Message, new StackTrace(true));
            }
        }

        private List<string> GetSerieFormulario(int empresa, string serie)
        {
            var sql = @"select gfc.FORMULARIO from GER_FORMULARIO_CAPA gfc where gfc.EMPRESA = :empresa and gfc.SERIE = :serie";

            return DbContext.ObterLista<string>(sql, new { empresa, serie });
        }

        private string GetFormulario(int empresa, int revenda)
        {
            var sql = @"select gr.MODELO_NF_EL from GER_REVENDA gr where gr.EMPRESA = :empresa and gr.REVENDA = :revenda";

            return DbContext.Obter<string>(sql, new { empresa, revenda });
        }
        /// <summary>
        /// The column aliases in GetEmpresaRevendaCnpj match these property names, which is how the
        /// query rows fill the private setters.
        /// </summary>
        class EmpresaRevendaEL
        {
            public string Empresa { get; private set; }
            public string Revenda { get; private set; }
            public string IntegracaoEL { get; private set; }
        }
    }
}
