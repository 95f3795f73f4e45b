using System.Security.Cryptography;

namespace App.Connections
{
	internal delegate void RequestHandler(RequestMessage request, ResponseMessage response, Aes aes);
}
