/*
 * Reads layout rows from GER_LAYOUT_DOCUMENTOS and returns them together with the select options
 * built from DocumentosParaEscolhaDoLayoutEnum, so the caller gets the layouts and the document
 * types in one model.
 */
using MelveLin.DTO.Geral.Models;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Enums;

namespace MelveLin.Geral.Modulos
{
    public class GerLayoutDocumentoModulo : BaseModulo
    {
        public ListaLayoutETipoModel ObterCodigoModeloLayout(int? id = null)
        {
            string sql = @"SELECT 
                                ID Id,
                                TIPO_DOCUMENTO TipoDocumento,
                                DESCRICAO Descricao, 
                                METODO Metodo 
                            FROM GER_LAYOUT_DOCUMENTOS";

            // With no id every layout is returned, and the null id is still bound harmlessly.
            if (id != null)
            {
                sql += " where ID = :id";
            }

            return new ListaLayoutETipoModel {
                ListaLayouts = DbContext.ObterLista<GerLayoutDocumentosModel>(sql, new { id }),
                ListaTiposDocumento = EnumExtension.ObterOpcoesSelectDeEnum<DocumentosParaEscolhaDoLayoutEnum>()
            };  
        }
    }
}
