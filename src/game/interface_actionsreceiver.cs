using UnityEngine;

/// Интерфейс класса, который принимает коды действий.
/// @ingroup class_app_modules_actionsmanager
public interface IActionsReceiver : ITouchHierarchi
{
	/// Обработка кода действия.
	/// @param actionId Код действия.
	void onAction (int actionId);
}
