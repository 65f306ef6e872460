/*
 * Default WhatsApp greeting texts with \n line breaks. Upper-case words such as
 * NOME_COMPLETO_CLIENTE read as tokens, and any code filling them must look for these exact
 * spellings, SEVICO_PERIODICO included.
 */
namespace MelveLin.DTO.Models.Geral;

public static class WhatsappSaudacaoDefault
{
    public const string Autoshop = "Olá NOME_COMPLETO_CLIENTE\nObrigado por escolher a empresa NOME_FANTASIA_EMPRESA.";

    public const string AutoshopCicloVida = "Olá NOME_COMPLETO_CLIENTE \nRazão social: RAZAO_SOCIAL_EMPRESA \nEstava acompanhando no sistema que a sua última SEVICO_PERIODICO foi realizada no dia DATA_SEVICO.\nPela sua média de KM ou período para troca, a data para realizar a SEVICO_PERIODICO está chegando.\nGostaria de agendar uma visita?";
}
