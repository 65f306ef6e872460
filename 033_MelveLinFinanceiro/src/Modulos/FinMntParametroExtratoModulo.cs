/*
 * Reads, inserts, updates and deletes the rows of FIN_PARAMETRO_EXTRATO, one row per bank number,
 * each holding start/end pairs plus date format, decimal count and debit/credit markers. Insert
 * and update first run the private field validator, and every write is followed by an audit record
 * through FuncoesGerais carrying the key and the before and after models. Reads share one column
 * list whose aliases match the model's property names. ObterEValidarParametroBanco lets other code
 * load a bank's row and have it rejected with HTTP 412 when it is missing or incomplete.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Geral;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace MelveLin.Financeiro.Modulos
{
    public class FinMntParametroExtratoModulo : BaseModulo
    {
        /// <summary>
        /// Used only to write the audit log after each insert, update or delete.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Returns every configured bank, ordered by bank number.
        /// </summary>
        public List<FinMntParametroExtratoModel> GetFinMntParametroExtrato()
        {
            var query = GetSelectString() + " order by NRO_BANCO";

            return DbContext.ObterLista<FinMntParametroExtratoModel>(query);
        }

        /// <summary>
        /// Each column is aliased to the model property of the same meaning so DbContext can fill
        /// FinMntParametroExtratoModel by name; callers append their own where or order by clause
        /// directly after the from.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        NRO_BANCO as NroBanco,
                        NOME_BANCO as NomeBanco,
                        ID_DETALHE as IdDetalhe,
                        INI_ID_DETALHE as IniIdDetalhe,
                        FIM_ID_DETALHE as FimIdDetalhe,  
                        INI_DOCUMENTO  as IniDocumento,  
                        FIM_DOCUMENTO as FimDocumento,      
                        INI_HISTORICO as IniHistorico,     
                        FIM_HISTORICO as FimHistorico,      
                        INI_DATA as IniData,          
                        FIM_DATA as FimData,           
                        FORMATO_DATA as FormatoData,      
                        INI_VALOR as IniValor,        
                        FIM_VALOR as FimValor,         
                        DECIMAL_VALOR as DecimalValor,      
                        POS_DEBITO_CREDITO as PosDebitoCredito,
                        ID_DEBITO as IdDebito,          
                        ID_CREDITO as IdCredito
                     from FIN_PARAMETRO_EXTRATO ";
        }

        /// <summary>
        /// Validation runs before the insert, so a rejected model writes nothing and produces no
        /// log entry.
        /// </summary>
        public void PostFinMntParametroExtrato(FinMntParametroExtratoModel model)
        {
            this.ValidarParametroBanco(model);

            // The colon-prefixed placeholders are filled by DbContext.Execute from the model's
            // properties of the same names.
            var query = @"insert into FIN_PARAMETRO_EXTRATO 
                                    (NRO_BANCO, 
                                     NOME_BANCO, 
                                     ID_DETALHE, 
                                     INI_ID_DETALHE, 
                                     FIM_ID_DETALHE,
                                     INI_DOCUMENTO, 
                                     FIM_DOCUMENTO, 
                                     INI_HISTORICO, 
                                     FIM_HISTORICO, 
                                     INI_DATA, 
                                     FIM_DATA, 
                                     FORMATO_DATA, 
                                     INI_VALOR,
                                     FIM_VALOR,             
                                     DECIMAL_VALOR, 
                                     POS_DEBITO_CREDITO, 
                                     ID_DEBITO, 
                                     ID_CREDITO)
                                values
                                     (:NroBanco, 
                                      :NomeBanco, 
                                      :IdDetalhe, 
                                      :IniIdDetalhe, 
                                      :FimIdDetalhe, 
                                      :IniDocumento, 
                                      :FimDocumento, 
                                      :IniHistorico, 
                                      :FimHistorico, 
                                      :IniData, 
                                      :FimData, 
                                      :FormatoData, 
                                      :IniValor,
                                      :FimValor, 
                                      :DecimalValor, 
                                      :PosDebitoCredito, 
                                      :IdDebito, 
                                      :IdCredito)";

            DbContext.Execute(query, model);
            // For an insert there is no previous state, so the same model is passed as both the
            // old and the new value; the log key is the bank number as text.
            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "FIN_PARAMETRO_EXTRATO", model.NroBanco.ToString(), model, model);
        }

        /// <summary>
        /// The NroBanco argument selects the row to change, while the SET clause writes
        /// model.NroBanco, so an update can move a row to another bank number; the log entry is
        /// keyed by the new number.
        /// </summary>
        public void PutFinMntParametroExtrato(FinMntParametroExtratoModel model, int NroBanco)
        {
            this.ValidarParametroBanco(model);
            // The current row is read before the update so the audit log can record the values
            // being replaced.
            var modelOld = DbContext.Obter<FinMntParametroExtratoModel>($"{GetSelectString()} where NRO_BANCO = {NroBanco}");

            // Only the WHERE clause uses the NroBanco argument; all SET values come from the
            // model.
            var query = $@"update FIN_PARAMETRO_EXTRATO set
                                    NRO_BANCO = :NroBanco,
                                    NOME_BANCO = :NomeBanco,
                                    ID_DETALHE = :IdDetalhe,
                                    INI_ID_DETALHE = :IniIdDetalhe,
                                    FIM_ID_DETALHE = :FimIdDetalhe,
                                    INI_DOCUMENTO = :IniDocumento,
                                    FIM_DOCUMENTO = :FimDocumento,
                                    INI_HISTORICO = :IniHistorico,
                                    FIM_HISTORICO = :FimHistorico,
                                    INI_DATA = :IniData,
                                    FIM_DATA = :FimData,
                                    FORMATO_DATA = :FormatoData,
                                    INI_VALOR = :IniValor,
                                    FIM_VALOR = :FimValor,
                                    DECIMAL_VALOR = :DecimalValor,
                                    POS_DEBITO_CREDITO = :PosDebitoCredito,
                                    ID_DEBITO = :IdDebito,
                                    ID_CREDITO = :IdCredito
                                where
                                    NRO_BANCO = {NroBanco}";

            // Log is written after the update succeeds.
            DbContext.Execute(query, model);
            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "FIN_PARAMETRO_EXTRATO", model.NroBanco.ToString(), modelOld, model);
        }

        /// <summary>
        /// The row is read before deletion so its last values can be logged.
        /// </summary>
        public void DeleteFinMntParametroExtrato(int NroBanco)
        {
            var modelOld = DbContext.Obter<FinMntParametroExtratoModel>($"{GetSelectString()} where NRO_BANCO = {NroBanco}");

            var query = $@"delete from FIN_PARAMETRO_EXTRATO 
                                where
                                    NRO_BANCO = {NroBanco}";

            DbContext.Execute(query);
            // With no new state after a delete, the removed row is logged as both old and new
            // value.
            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "FIN_PARAMETRO_EXTRATO", NroBanco.ToString(), modelOld, modelOld);
        }

        /// <summary>
        /// True only when the query returns the literal 1, that is, when a row exists for that bank
        /// number.
        /// </summary>
        public bool VerificaBanco(int NroBanco)
        {
            var query = $"select 1 from FIN_PARAMETRO_EXTRATO where NRO_BANCO = {NroBanco}";

            return DbContext.ObterScalar<int>(query) == 1;
        }

        /// <summary>
        /// Delegates the lookup and checks to ObterEValidarParametroBanco; a missing or invalid
        /// configuration is reported through the raised exception list with status 412.
        /// </summary>
        public bool ValidarParametroBanco(int nroBanco)
        {
            return ObterEValidarParametroBanco(nroBanco) != null;
        }

        /// <summary>
        /// Loads the bank's row, validates it, and returns it to the caller so it can be used after
        /// passing every check.
        /// </summary>
        public FinMntParametroExtratoModel ObterEValidarParametroBanco(int nroBanco)
        {
            ExceptionList listaExcessao = new();
            var parametro = DbContext.Obter<FinMntParametroExtratoModel>($"{GetSelectString()} where NRO_BANCO = {nroBanco}");

            // A missing row only gets the not-configured message; field checks are skipped because
            // there is nothing to check.
            if (parametro == null)
            {
                listaExcessao.AddMessage($"Parâmetro de conciliação de extrato (FIN_PARAMETRO_EXTRATO) não configurado para o banco número {nroBanco}.");
            }
            else
            {
                // The argument is a model, so this resolves to the private overload below rather
                // than the int overload, which would call back into this method.
                this.ValidarParametroBanco(parametro);
            }

            // Raises only the not-configured message; field errors from a found row are raised
            // earlier inside the private validator with the same status.
            listaExcessao.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

            return parametro;
        }

        /// <summary>
        /// Collects every problem in one ExceptionList instead of stopping at the first, then
        /// raises them together with status 412, so the caller sees all missing or misordered
        /// fields at once.
        /// </summary>
        private void ValidarParametroBanco(FinMntParametroExtratoModel parametro)
        {
            ExceptionList listaExcessao = new();
            var msgNaoCadastrado = "{0} não cadastrado.";
            var msgMaiorQue = "{0} deve ser menor ou igual que {1}.";

            // Each start/end pair below follows the same rule: both must be present and positive,
            // and start must not exceed end.
            if (string.IsNullOrWhiteSpace(parametro.IdDetalhe))
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Detalhe: Identificador"));
            }
            if (parametro.IniIdDetalhe == null || parametro.IniIdDetalhe <= 0)
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Detalhe: Início"));
            }
            if (parametro.FimIdDetalhe == null || parametro.FimIdDetalhe <= 0)
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Detalhe: Fim"));
            }
            // With nullable values the lifted > is false when either side is null, so a missing
            // value yields only its not-registered message; for IniIdDetalhe 10 and FimIdDetalhe 5
            // the order message is added.
            if (parametro.IniIdDetalhe > parametro.FimIdDetalhe)
            {
                listaExcessao.AddMessage(string.Format(msgMaiorQue, "Detalhe: Início", "Detalhe: Fim"));
            }
            if (parametro.IniDocumento == null || parametro.IniDocumento <= 0)
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Documento: Início"));
            }
            if (parametro.FimDocumento == null || parametro.FimDocumento <= 0)
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Documento: Fim"));
            }
            if (parametro.IniDocumento > parametro.FimDocumento)
            {
                listaExcessao.AddMessage(string.Format(msgMaiorQue, "Documento: Início", "Documento: Fim"));
            }
            if (parametro.IniHistorico == null || parametro.IniHistorico <= 0)
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Histórico: Início"));
            }
            if (parametro.FimHistorico == null || parametro.FimHistorico <= 0)
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Histórico: Fim"));
            }
            if (parametro.IniHistorico > parametro.FimHistorico)
            {
                listaExcessao.AddMessage(string.Format(msgMaiorQue, "Histórico: Início", "Histórico: Fim"));
            }
            if (string.IsNullOrWhiteSpace(parametro.FormatoData))
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Formato da Data"));
            }
            else if (parametro.FormatoData.Any(x => !(new List<char>() { 'd', 'm', 'a', 'D', 'M', 'A', '/', '-', ' ' }.Contains(x))))
            {
                listaExcessao.AddMessage($"{"Formato da Data"} deve conter somente os caracteres 'd', 'm' e/ou 'a'.");
            }
            else
            {
                // Reached only when every character is allowed; day, month and year letters must
                // each appear at least once, so "dd/mm" gets one message, for the missing 'a'.
                if (parametro.FormatoData.Count(x => new List<char>() { 'd', 'D' }.Contains(x)) == 0)
                {
                    listaExcessao.AddMessage($"{"Formato da Data"} deve conter pelo menos um caractere 'd'.");
                }

                if (parametro.FormatoData.Count(x => new List<char> { 'm', 'M' }.Contains(x)) == 0)
                {
                    listaExcessao.AddMessage($"{"Formato da Data"} deve conter pelo menos um caractere 'm'.");
                }

                if (parametro.FormatoData.Count(x => new List<char> { 'a', 'A' }.Contains(x)) == 0)
                {
                    listaExcessao.AddMessage($"{"Formato da Data"} deve conter pelo menos um caractere 'a'.");
                }
            }
            // Start must be at least 1, so a position counted from zero is rejected.
            if (parametro.IniData == null || parametro.IniData <= 0)
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Data: Início"));
            }
            if (parametro.FimData == null || parametro.FimData <= 0)
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Data: Fim"));
            }
            if (parametro.IniData > parametro.FimData)
            {
                listaExcessao.AddMessage(string.Format(msgMaiorQue, "Data: Início", "Data: Fim"));
            }
            if (parametro.IniValor == null || parametro.IniValor <= 0)
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Valor: Início"));
            }
            if (parametro.FimValor == null || parametro.FimValor <= 0)
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Valor: Fim"));
            }
            if (parametro.IniValor > parametro.FimValor)
            {
                listaExcessao.AddMessage(string.Format(msgMaiorQue, "Valor: Início", "Valor: Fim"));
            }
            // Zero decimals is rejected along with null and negatives.
            if (parametro.DecimalValor == null || parametro.DecimalValor <= 0)
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Números Decimais"));
            }
            // Only the position is required to be positive here; the debit and credit markers are
            // checked separately below.
            if (parametro.PosDebitoCredito == null || parametro.PosDebitoCredito <= 0)
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Débito/Crédito: Posição"));
            }
            // The debit and credit markers are rejected when null or when their int conversion is
            // zero; there is no positive-range test as for the positions.
            if (parametro.IdDebito == null || (int)(parametro.IdDebito) == 0)
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Débito/Crédito: Id. Débito"));
            }
            if (parametro.IdCredito == null || (int)(parametro.IdCredito) == 0)
            {
                listaExcessao.AddMessage(string.Format(msgNaoCadastrado, "Débito/Crédito: Id. Crédito"));
            }

            // Raised once at the end, after all fields have been checked.
            listaExcessao.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }
    }
}
