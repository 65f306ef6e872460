/*
 * Checks a customer's registration before use. It loads a single flattened record through
 * BuscaDadosCliente and returns the labels of every missing or invalid field, joined into one
 * string. Each label ends with a comma, so the result is either empty or ends in a trailing comma.
 * An empty string comes back both when every check passes and when no customer row is found. The
 * SQL decides which address (delivery or billing) and which person type the checks see.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;

namespace MelveLin.Faturamento.Modulo
{
    public class FatCadastroClienteModulo:BaseModulo
    {
        /// <summary>
        /// Example: a 'J' customer with no state registration and no phone or mobile returns
        /// "Inscrição Estadual,Necessário informar um número de telefone ou celular, com DDD,".
        /// </summary>
        public string ValidaDadosCliente(int cliente)
        {
            var cadastroCliente = BuscaDadosCliente(cliente);
            string resultadoErro = "";
            if (cadastroCliente!=null)
            {
                // Only legal entities need a company name and a state registration.
                // BuscaDadosCliente maps FISJUR 'O' to 'F', so 'O' customers skip these checks.
                if(cadastroCliente.Fisjur == 'J')
                {
                    if (String.IsNullOrEmpty(cadastroCliente.Nome))
                    {
                        resultadoErro += "Razão Social,";                        
                    }

                    if (String.IsNullOrEmpty(cadastroCliente.InscricaoEstadual))
                    {
                        resultadoErro += "Inscrição Estadual,";                        
                    }
                }

                // Each e-mail must be present and also pass CNPUtils.ValidaEnderecoEmail. The
                // query fills EMailCasa with the work e-mail when the home e-mail is null, so a
                // customer with only a work e-mail passes this check.
                if (string.IsNullOrEmpty(cadastroCliente.EMailCasa) || !CNPUtils.ValidaEnderecoEmail(cadastroCliente.EMailCasa))
                {
                    resultadoErro += "E-mail de Casa em Formato Inválido,";                    
                }

                if (string.IsNullOrEmpty(cadastroCliente.EMailTrabalho) || !CNPUtils.ValidaEnderecoEmail(cadastroCliente.EMailTrabalho))
                {
                    resultadoErro += "E-mail do Trabalho em Formato Inválido,";                    
                }

                // A phone counts as informed as soon as either its area code or its number is
                // non-zero. Only an informed phone is validated.
                bool validaTelefone = false;
                bool validaCelular = false;

                if ((cadastroCliente.DDDTelefone != 0) || (cadastroCliente.Telefone != 0))
                {
                    validaTelefone = true;
                }                
               
                if ((cadastroCliente.DDDCelular != 0) || (cadastroCliente.Celular != 0))
                {
                    validaCelular = true;
                }

                if (validaTelefone)
                {
                    // An informed number with area code 0 is reported as missing. Area codes from
                    // 1 to 100 pass, and values below 0 or above 100 are reported as invalid.
                    if (cadastroCliente.DDDTelefone == 0)
                    {
                        resultadoErro += $"DDD Telefone vazio,";
                    }
                    else if (cadastroCliente.DDDTelefone < 0 || cadastroCliente.DDDTelefone > 100)
                    {
                        resultadoErro += $"DDD Telefone Invalido,";
                    }

                    // The limit counts the characters of the number as text, so 912345678 (9
                    // digits) passes and 9123456789 (10 digits) is reported.
                    if (cadastroCliente.Telefone.ToString().Length > 9)
                    {
                        resultadoErro += $"Número Telefone excedeu o limite de caracteres,";
                    }

                }

                if (validaCelular)
                {
                    if(cadastroCliente.DDDCelular == 0)
                    {
                        resultadoErro += $"DDD Celular vazio,";
                    }
                    else if (cadastroCliente.DDDCelular < 0 || cadastroCliente.DDDCelular > 100)
                    {
                        resultadoErro += $"DDD Celular Invalido,";
                    }

                    if (cadastroCliente.Celular.ToString().Length > 9)
                    {
                        resultadoErro += $"Número Celular excedeu o limite de caracteres,";
                    }

                }


                // The commercial phone is checked only when informed, and it does not count toward
                // the phone-or-mobile requirement below. When its area code is 0, its length is
                // not checked.
                if ((cadastroCliente.DDDComercial != 0) || (cadastroCliente.TelefoneComercial != 0))
                {
                    if(cadastroCliente.DDDComercial == 0)
                    {
                        resultadoErro += $"DDD Comercial vazio,";
                    }
                    else
                    {
                        if (cadastroCliente.DDDComercial < 0 || cadastroCliente.DDDComercial > 100)
                        {
                            resultadoErro += $"DDD comercial Invalido,";
                        }

                        if (cadastroCliente.TelefoneComercial.ToString().Length > 9)
                        {
                            resultadoErro += $"Número Comercial excedeu o limite de caracteres,";
                        }
                    }
                    
                }

                // The customer must have at least one informed phone or mobile, even if that one
                // was reported above as invalid.
                if(!validaTelefone && !validaCelular)
                {
                    resultadoErro += $"Necessário informar um número de telefone ou celular, com DDD,";
                }

                if (String.IsNullOrEmpty(cadastroCliente.Logradouro))
                {
                    resultadoErro += "Endereço,";
                }

                if (String.IsNullOrEmpty(cadastroCliente.Bairro))
                {
                    resultadoErro += "Bairro,";
                }

                if (String.IsNullOrEmpty(cadastroCliente.Municipio))
                {
                    resultadoErro += "Cidade,";
                }

                // A CEP of 0 is an error only for customers marked 'N' as foreign. The query turns
                // a null foreign flag into 'N'.
                if (cadastroCliente.CEP == 0)
                {
                    if (cadastroCliente.ClienteEstrangeiro == 'N')
                    {
                        resultadoErro += "CEP,";
                    }
                }

                if (String.IsNullOrEmpty(cadastroCliente.UF))
                {
                    resultadoErro += "Estado,";
                }                              
                
            }

            return resultadoErro;
        }

        /// <summary>
        /// Returns a single customer row, or null when none matches; the null case is what
        /// ValidaDadosCliente relies on.
        /// </summary>
        public FatCadastroClienteModel BuscaDadosCliente(int cliente)
        {
            // The address fields come from the delivery address when ENDERECO_MALA is 1 or null,
            // and from the billing address otherwise. The individual and company tables supply the
            // commercial phone, CPF, state registration and CNPJ, and are null for the other
            // person type. The contact join is limited to contact number 1.
            string sql = @"SELECT
                        DISTINCT FC.DDD_CELULAR AS DDDCelular,
                        FC.CELULAR AS Celular,
                        FC.DDD_TELEFONE AS DDDTelefone,
                        FC.TELEFONE AS Telefone,
                        COALESCE(FC.E_MAIL_CASA, FC.E_MAIL_TRABALHO) AS EMailCasa,
                        FC.E_MAIL_TRABALHO AS EMailTrabalho,
                        CASE
                          FC.FISJUR
                          WHEN 'O' THEN 'F'
                          ELSE FC.FISJUR
                        END AS Fisjur,
                        CASE
                          FC.FISJUR
                          WHEN 'O' THEN 'FÍSICA'
                          WHEN 'F' THEN 'FÍSICA'
                          ELSE 'JURÍDICA'
                        END AS TIPOCLIENTE,
                        COALESCE(FC.CLIENTE_ESTRANGEIRO, 'N') AS ClienteEstrangeiro,
                        CASE
                          COALESCE(FC.CLIENTE_ESTRANGEIRO, 'N')
                          WHEN 'N' THEN 'Não'
                          ELSE 'Sim'
                        END AS ESTRANGEIRO,
                        FC.NOME AS Nome,
                        CASE
                          WHEN (coalesce(FC.ENDERECO_MALA, 1) = 1) THEN FC.TIPOVIA_ENTREGA
                          ELSE FC.TIPOVIA_COBRANCA
                        END TIPOVIA,
                        CASE
                          WHEN (coalesce(FC.ENDERECO_MALA, 1) = 1) THEN FC.LOGRADOURO_ENTREGA
                          ELSE FC.LOGRADOURO_COBRANCA
                        END Logradouro,
                        CASE
                          WHEN (coalesce(FC.ENDERECO_MALA, 1) = 1) THEN FC.COMPLEMENTO_ENTREGA
                          ELSE FC.COMPLEMENTO_COBRANCA
                        END COMPLEMENTO,
                        CASE
                          WHEN (coalesce(FC.ENDERECO_MALA, 1) = 1) THEN FC.BAIRRO_ENTREGA
                          ELSE FC.BAIRRO_COBRANCA
                        END Bairro,
                        CASE
                          WHEN (coalesce(FC.ENDERECO_MALA, 1) = 1) THEN FC.MUNICIPIO_ENTREGA
                          ELSE FC.MUNICIPIO_COBRANCA
                        END Municipio,
                        CASE
                          WHEN (coalesce(FC.ENDERECO_MALA, 1) = 1) THEN FC.CEP_ENTREGA
                          ELSE FC.CEP_COBRANCA
                        END CEP,
                        CASE
                          WHEN (coalesce(FC.ENDERECO_MALA, 1) = 1) THEN FC.UF_ENTREGA
                          ELSE FC.UF_COBRANCA
                        END UF,
                        PF.DDD_COMERCIAL AS DDDComercial,
                        PF.TELEFONE_COMERCIAL AS TelefoneComercial,
                        PJ.INSCRICAO_ESTADUAL AS InscricaoEstadual,
                        PJ.CGC Cnpj,
                        CAST(PF.CPF AS VARCHAR(11)) Cpf
                     FROM
                       FAT_CLIENTE FC
                       LEFT OUTER JOIN FAT_PESSOA_FISICA PF ON (FC.CLIENTE = PF.CLIENTE)
                       LEFT OUTER JOIN FAT_PESSOA_JURIDICA PJ ON (FC.CLIENTE = PJ.CLIENTE)
                       LEFT OUTER JOIN FAT_CLIENTE_CONTATO FCC ON (FC.CLIENTE = FCC.CLIENTE)
                       AND (FCC.NRO_CONTATO = 1)
                       LEFT JOIN OFI_TAMANHO_FROTA OTF ON (PJ.TAMANHO_FROTA = OTF.TAMANHO_FROTA)
                       LEFT JOIN OFI_TROCA_FROTA TRF ON (PJ.TROCA_FROTA = TRF.TROCA_FROTA)
                       LEFT JOIN CAC_RAMO_ATIVIDADE CRA ON (PJ.RAMO_ATIVIDADE = CRA.RAMO_ATIVIDADE)
                     WHERE
                       FC.CLIENTE = :Cliente";

            return DbContext.Obter<FatCadastroClienteModel>(sql, new { Cliente = cliente });
        }
    }
}
