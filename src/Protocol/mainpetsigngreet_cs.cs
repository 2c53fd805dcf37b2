using UnityEngine;

namespace Protocol
{
}
