/*
 * Looks up the software-developer company record in GER_EMPRESA_DESENVOLVEDORA for a company and
 * branch, or for a given validity date. It builds one of three WHERE clauses from the request,
 * appends it to a fixed column list aliased to model property names, and maps the single row
 * through DbContext.Obter.
 */
using System;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos
{
	public class GerEmpresaDesenvolvedoraModelo : BaseModulo
	{
		public GerEmpresaDesenvolvedoraModel RetornaEmpresaDesenvolvedora(BuscaEmpresaDesenvolvedoraRequestModel filtro)
		{
			string where = "";
			// The comparison is case-insensitive because of ToUpper, so "s" and "S" both pick the
			// CNPJ match. Any other value matches on the branch's UF instead.
			if (filtro.Consolidado.ToUpper().Equals("S"))
			{
				where = @" WHERE GED.CNPJ_EMPRESA_DESENV = (SELECT GR.CNPJ_EMPRESA_DESENV FROM GER_REVENDA GR
                                                                      WHERE EMPRESA = :empresa AND REVENDA = :revenda)";
			}
			else
			{
				where = @" WHERE GED.UF_DESENV = (SELECT GR.UF FROM GER_REVENDA GR
                                                           WHERE GR.EMPRESA = :empresa AND GR.REVENDA = :revenda)";
			}

			// Dates are compared as yyyy-MM-dd strings, so the time of day is ignored. When the
			// date is not today, this clause replaces the one chosen above. Consolidado then has
			// no effect, and the empresa and revenda parameters go unused. The subquery picks a
			// developer whose name starts with MATRIZ and whose validity range covers :vigencia,
			// with a null VIGENCIA_FINAL counting as open-ended.
			if (filtro.Vigencia.ToString("yyyy-MM-dd") != DateTime.Now.ToString("yyyy-MM-dd"))
			{
				where = @" WHERE GED.CNPJ_EMPRESA_DESENV  = (select GR.CNPJ_EMPRESA_DESENV 
																									from GER_EMPRESA_DESENVOLVEDORA GR
																									where  VIGENCIA_INICIAL <= :vigencia 
                                                                        and (VIGENCIA_FINAL >= :vigencia or VIGENCIA_FINAL is null)
																										and GR.NOME_FANTASIA_DESENV  like 'MATRIZ%')";
			}


			var query = @"SELECT GED.CNPJ_EMPRESA_DESENV as CnpjEmpresaDesenv,      
                                     GED.RAZAO_SOCIAL_DESENV as RazaoSocialDesenv,      
                                     GED.NOME_FANTASIA_DESENV as NomeFantasiaDesenv,     
                                     GED.INSCR_ESTADUAL_DESENV as InscricaoEstadualDesenv,     
                                     GED.INSC_MUNICIPAL_DESENV as InscricaoMunicipalDesenv,    
                                     GED.ENDERECO_DESENV as EnderecoDesenv,           
                                     GED.NRO_ENDERECO_DESENV as NroEnderecoDesenv,      
                                     GED.BAIRRO_DESENV as BairroDesenv,           
                                     GED.CIDADE_DESENV as CidadeDesenv ,           
                                     GED.CEP_DESENV as CepDesenv,              
                                     GED.UF_DESENV as UfDesenv,               
                                     GED.COMPLEMENTO_DESENV as ComplementoDesenv,       
                                     GED.TELEFONE_DESENV as TelefoneDesenv,        
                                     GED.RESPONSAVEL_TECNICO_DESENV as ResponsavelTecnicoDesenv,
                                     GED.EMAIL_DESENV as EmailDesenv,
                                     GED.VIGENCIA_INICIAL as VigenciaInicial,
                                     GED.VIGENCIA_FINAL as VigenciaFinal
                                     FROM GER_EMPRESA_DESENVOLVEDORA GED " + where;
			// All three parameters are always passed, even though each WHERE variant binds only
			// some of them.
			return DbContext.Obter<GerEmpresaDesenvolvedoraModel>(query, new { empresa = filtro.Empresa, revenda = filtro.Revenda, vigencia = filtro.Vigencia });
		}
	}
}
