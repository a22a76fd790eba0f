using UnityEngine;
using ralderix;
