/*
 * Provides helpers for the VW Autoservice integration: one works out the paying source (fonte
 * pagadora) of a service order and stores it, and three others check or normalize input fields.
 * GetFontePagadoraOs reads one row per match of a join over the order, request, service type,
 * contact, customer, category and attendance tables. It picks a source by a fixed priority, writes
 * it to the order column that matches the service type, logs the change and returns the source as
 * text. The validators return an empty string when the value passes, otherwise a Portuguese
 * message or a fallback value.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Geral.Modulos.Fabricas;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.VW.Modulo
{
    public partial class AutoserviceModulo : BaseModulo
    {
        /// <summary>
        /// Returns null when the query finds no rows or no row yields a positive source. Otherwise
        /// it returns the source from the first row that yields one.
        /// </summary>
        private string GetFontePagadoraOs(int empresa, int revenda, string nroOs)
        {
            var FontePagadora = 0;

            var sqlFonte = @"SELECT  
                                    SOL.TIPO_SERVICO_OS as TipoServicoOS,   
                                    coalesce(OTS.FONTE_PAGADORA_AUTOSERVICE,0) as FonteTipoServico,  
                                    (select FCC1.FONTE_PAGADORA_AUTOSERVICE  
                                       from FAT_CATEGORIA_CLIENTE FCC1,     
                                            FAT_CLIENTE FCL1  
                                      where FCL1.CLIENTE = OAT.SEGURADORA    
                                        and FCL1.CATEGORIA = FCC1.CATEGORIA) as FonteSeguradoraAtendimento,  
                                    coalesce(FCC.INDICA_SEGURADORA,'N') as SeguradoraCategoria,  
                                    coalesce(FCC.FROTISTA,'N')  as Frotista,  
                                    coalesce(FCC.FONTE_PAGADORA_AUTOSERVICE,0) FonteCategoria  
                                 FROM OFI_ORDEM_SERVICO OOS  
                                 INNER JOIN OFI_SOLICITACAO SOL ON (SOL.EMPRESA = OOS.EMPRESA  
                                                                AND SOL.REVENDA = OOS.REVENDA  
                                                                AND SOL.CONTATO = OOS.CONTATO)  
                                 INNER JOIN OFI_TIPO_SERVICO OTS ON (SOL.EMPRESA = OTS.EMPRESA  
                                                                 AND SOL.REVENDA = OTS.REVENDA  
                   		                                         AND SOL.TIPO_SERVICO = OTS.TIPO_SERVICO)  
                                 INNER JOIN CAC_CONTATO CCO ON (SOL.EMPRESA = CCO.EMPRESA  
                                                            AND SOL.REVENDA = CCO.REVENDA  
                                                            AND SOL.CONTATO = CCO.CONTATO)  
                                 INNER JOIN FAT_CLIENTE FCL ON (FCL.CLIENTE = CCO.CLIENTE)  
                                 LEFT OUTER JOIN FAT_CATEGORIA_CLIENTE FCC ON (FCL.CATEGORIA = FCC.CATEGORIA)  
                                 INNER JOIN OFI_ATENDIMENTO OAT  ON (SOL.EMPRESA = OAT.EMPRESA  
                                                                 AND SOL.REVENDA = OAT.REVENDA  
                   			            		                 AND SOL.CONTATO = OAT.CONTATO)    
                                 where OOS.EMPRESA = :empresa
                                   and OOS.REVENDA = :revenda
                                   and OOS.NRO_OS  = :nroOs ";

            // The anonymous object's properties bind the :empresa, :revenda and :nroOs
            // placeholders by name.
            var resultSet = DbContext.ObterLista<VWFontePagadoraModel>(sqlFonte, new { empresa, revenda, nroOs });

            if (resultSet.Any())
            {
                // The loop returns inside the first row whose chosen source is positive, so later
                // rows are looked at only while earlier ones give zero.
                foreach (var r in resultSet)
                {
                    //VERIFICA FONTE PELA CATEGORIA CLIENTE
                    if (r.SeguradoraCategoria == "S" && r.Frotista == "S" && r.FonteCategoria > 0)
                    {
                        // The priority is: the customer category's source, used only when the
                        // category is flagged both insurer and fleet and has a positive source;
                        // then the source of the attendance insurer's category; then the service
                        // type's source; then the category source again, even if zero. Example:
                        // insurer 'S', fleet 'N', category 3, attendance insurer 0, service type 0
                        // gives 3 through the final else.
                        FontePagadora = r.FonteCategoria;
                    }
                    else if (r.FonteSeguradoraAtendimento > 0)
                    {
                        FontePagadora = r.FonteSeguradoraAtendimento;
                    }
                    else if (r.FonteTipoServico > 0)
                    {
                        FontePagadora = r.FonteTipoServico;
                    }
                    else
                    {
                        FontePagadora = r.FonteCategoria;
                    }

                    if (FontePagadora > 0)
                    {
                        var updSql = @"update OFI_ORDEM_SERVICO ";
                        if (r.TipoServicoOS == "E")
                        {
                            updSql += " set FONTE_PAGADORA_EXT = :ResultFontePagadora ";
                        }
                        else if (r.TipoServicoOS == "I")
                        {
                            updSql += " set FONTE_PAGADORA_INT = :ResultFontePagadora ";
                        }
                        else if (r.TipoServicoOS == "G")
                        {
                            updSql += " set FONTE_PAGADORA_GAR = :ResultFontePagadora ";
                        }
                        else if (r.TipoServicoOS == "R")
                        {
                            updSql += " set FONTE_PAGADORA_REV = :ResultFontePagadora ";
                        }
                        updSql += @"  where EMPRESA = :Empresa
                                     and REVENDA = :Revenda
                                     and NRO_OS  = :NroOs ";

                        try
                        {
                            DbContext.Execute(updSql, new { empresa, revenda, nroOs, ResultFontePagadora = FontePagadora });
                        }
                        catch (Exception e)
                        {
                            // A failed update is logged as an error with code 99, using the
                            // company and dealer from _parametrosAutoService rather than the
                            // method arguments. The exception is not rethrown.
                            this._gerFabricasModulo.GravarLogErro(this._gerFabricasModulo.ParseToSisLogBaseModel(Convert.ToInt32(this._parametrosAutoService.Empresa), Convert.ToInt32(this._parametrosAutoService.Revenda), EnumListaProcessos.IntegracaoAutoserviceVW, 99, $"AtualizarFontePagadora - {e.Message}"), e);
                        }
                        finally
                        {
                            // The finally block writes the informational "changed" entry with code
                            // 5 even when the update threw.
                            var descLog = String.Empty;
                            descLog = $"Alterada Fonte Pagadora da O.S. Nro: {String.Join(",", nroOs)}";
                            SisLogSingleton.GravarLog(this._gerFabricasModulo.ParseToSisLogBaseModel(empresa, revenda, EnumListaProcessos.IntegracaoAutoserviceVW, 5, descLog), EnumListaSeveridades.Informacao);
                        }
                        // The integer source is returned as plain decimal text, for example 4
                        // becomes "4".
                        return Convert.ToString(FontePagadora);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Every message ends with a comma and a space. A string fails when it is null or empty, or
        /// when it is longer than tamanho. For example, "ABCDEF" with tamanho 5 gives "&lt;nome&gt;
        /// deve ter no máximo 5 caracteres, ". An Int32 fails on 0 and a DateTime fails on
        /// DateTime.MinValue.
        /// </summary>
        private string ValidaCampo(object campo, string nome, int tamanho)
        {
            if (campo is string stringValue)
            {
                if (string.IsNullOrEmpty(stringValue))
                {
                    return $"{nome} não informado, ";
                }
                else
                {
                    if (stringValue.Length > tamanho)
                        return $"{nome} deve ter no máximo {tamanho} caracteres, ";
                    else
                        return string.Empty;
                }
            }
            else if (campo is Int32 intValue)
            {
                if (intValue == 0)
                {
                    return $"{nome} não informado, ";
                }
                else
                {
                    return string.Empty;
                }
            }
            else if (campo is DateTime dateTimeValue)
            {
                if (dateTimeValue == DateTime.MinValue)
                {
                    return $"{nome} não informado, ";
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                // Any other runtime type, a null object or a boxed long for example, lands here
                // and gets the "Campo ..." form of the message.
                return $"Campo {nome} não informado, ";
            }
        }

        private string ValidaNumeroEndereco(string Endereco, string Numero)
        {
            // A null address gives "S/N" even when a number was supplied.
            if (Endereco != null)
            {
                // A non-null Numero is returned as it stands, including an empty string.
                if (Numero == null)
                {
                    // Takes the first run of digits that follows a comma and optional spaces. "Rua
                    // A, 123" gives "123", "Rua 7, 45, sala 2" gives "45", and "Rua A 123" has no
                    // match and falls to "S/N".
                    Match m = new Regex(",\\s*(\\d+)", RegexOptions.IgnoreCase).Match(Endereco);
                    if (m.Success)
                    {
                        return m.Groups[1].Value;
                    }
                    else
                    {
                        return "S/N";
                    }
                }
                else
                {
                    return Numero;
                }
            }
            else
            {
                return "S/N";
            }
        }

        /// <summary>
        /// Indicador "F" checks the value with CNPUtils.CPFValido and "J" with CNPUtils.CGCValido.
        /// Because campo is dynamic, the overload called is chosen at run time from the value's
        /// actual type.
        /// </summary>
        private string ValidaCpfCnpj(dynamic campo, string Indicador)
        {
            if (Indicador == "F")
            {
                if (CNPUtils.CPFValido(campo))
                {
                    return string.Empty;
                }
                else
                {
                    return "CPF inválido";
                }
            }
            else
            {
                if (Indicador == "J")
                {
                    if (CNPUtils.CGCValido(campo))
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return "CNPJ inválido";
                    }
                }
            }
            // Any indicator other than "F" or "J", null included, passes without a check.
            return string.Empty;
        }
   }
}
